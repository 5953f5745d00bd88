/*
 * Singleton holding shared game state as public fields that other code reads and writes directly.
 * The fields include level results, ad flags, piece and effect lists, and request ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    public class GoodsManager : TSingleton<GoodsManager>
    {
        public int TiShiType = 0;
        public List<GameObject> _effect = new List<GameObject>();
        public List<BasePiece> _piece = new List<BasePiece>();
        public List<string> _requestId = new List<string>();
        public List<string> _newsID = new List<string>();
        public List<GameRequestType> _newRequestType = new List<GameRequestType>();
        public List<string> _pieceColor = new List<string>();
        public int levelRewardCount = 0;
        public bool isPlayFilm = false;
        public bool isVectory = false;
        public bool isInSimplePlayerActionAi = false;
        public int MariaInRestaurantNow = 0;
        /// <summary>
        /// Captured when the singleton is created and formatted as text using the current culture.
        /// </summary>
        public string OpenInterstitialTime = System.DateTime.Now.ToString();
        public int SimpleResCount = 0;
        public bool _isHaveMouse = false;
        public bool _isWatchAddSteps = false;
        public bool _isVictoryShowRandomAd = false;
        public int BackMainSceneCount;

		public bool isGameFail = false;
		
        /// <summary>
        /// Private, so the class cannot be constructed from outside itself.
        /// </summary>
        private GoodsManager()
        {
        }
    }
}
