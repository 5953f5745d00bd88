/*
 * Base of every board piece (normal pieces, specials, obstacles, bears, collect items). A piece is a
 * plain object that owns one GameObject (m_piece) under "board/pieces"; x and y are its cell, kept up to
 * date by the grid, swaps, drops and conveyors, and mirrored into the object's Piece component.
 * Subclasses spawn m_piece in their createPiece override and then call the base one, which caches the
 * transform, animator and sprite renderer and places the object. Board events arrive through
 * onEventHappen and go to the virtual hooks the subclasses override. Falling is driven by PieceUpdate:
 * UpdatePosition moves the object toward the target cell, CheckGridChanged keeps the fall going or
 * lands the piece.
 */
using UnityEngine;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
	public class BasePiece
	{
		public int x;
		public int y;
		public int id;
		public int hp;
		public string name = string.Empty;
		public string pieceColor = string.Empty;
		public string layer = string.Empty;

		public GameObject m_piece;

		protected Transform _transform;
		protected Animator _animator;
		protected SpriteRenderer _spriteRender;

		public bool moveable;
		public bool isObstacle;
		public bool isCrushing;
		public bool noEffect;
		public bool needSecondEffect;
		public bool haveStream;
		public bool isHoldGrid;
		public bool isLandToCrush;
		public bool landedChecking;
		public bool isMoving;
		public bool isShaking;
		public bool updatable = true;
		protected bool _isDroping;

		public int crushScore;
		public int specialScore;
		public int obstacleScore;
		public string specialCrush = string.Empty;
		public float delayCrushTime;

		// Fall state, set by PieceDropManager.
		public float dropSpeed;
		public Vector2 dropDirection;
		public float targetPosX;
		public float targetPosY;
		public Vector3 shownPos;
		public Grid dropFromGrid;
		private float _disappearPosX;
		private float _disappearPosY;
		// Set when a portal drop gives a disappear point: the piece falls to it, then shows again at shownPos.
		private bool _portalPending;

		private int _type;

		public BasePiece()
		{
		}

		public float disappearPosX
		{
			get { return _disappearPosX; }
			set { _disappearPosX = value; _portalPending = true; }
		}

		public float disappearPosY
		{
			get { return _disappearPosY; }
			set { _disappearPosY = value; _portalPending = true; }
		}

		public bool isDroping
		{
			get { return _isDroping; }
			set { _isDroping = value; }
		}

		public bool isCollectPiece
		{
			get { return Common.IsCollectPiece(name); }
		}

		public GameObject gameObject
		{
			get { return m_piece; }
		}

		public Transform transform
		{
			get { return m_piece != null ? m_piece.transform : _transform; }
		}

		// The cached parts, looked up on first use for pieces whose createPiece skips the base one.
		public Animator animator
		{
			get
			{
				if (_animator == null && m_piece != null)
					_animator = m_piece.GetComponentInChildren<Animator>(true);
				return _animator;
			}
		}

		public SpriteRenderer spriteRender
		{
			get
			{
				if (_spriteRender == null && m_piece != null)
				{
					_spriteRender = m_piece.GetComponent<SpriteRenderer>();
					if (_spriteRender == null)
						_spriteRender = m_piece.GetComponentInChildren<SpriteRenderer>();
				}
				return _spriteRender;
			}
		}

		protected GridManager gridManager
		{
			get { return GridManager.Instance(); }
		}

		public static GameObject InstantiatePiece(string prefab)
		{
			return TSingleton<PrefabPoolManager>.Singleton.SpawnObject(prefab, PREFAB_TYPE.PIECE, 1);
		}

		public GameObject getGameObject()
		{
			return m_piece;
		}

		public int Type()
		{
			return _type;
		}

		public void setType(int type)
		{
			_type = type;
		}

		public Grid getGrid()
		{
			return GridManager.Instance().m_grids[x, y];
		}

		public virtual void createPiece()
		{
			if (m_piece != null)
			{
				_transform = m_piece.transform;
				_animator = m_piece.GetComponentInChildren<Animator>(true);
				_spriteRender = m_piece.GetComponent<SpriteRenderer>();
				if (_spriteRender == null)
				{
					_spriteRender = m_piece.GetComponentInChildren<SpriteRenderer>();
				}
				setPosition(x, y);
				refreshComponent();
			}
		}

		public void setPosition(int _x, int _y)
		{
			if (m_piece == null)
				return;
			m_piece.transform.position = Common.getPiecePosition(_x, _y);
			GameObject parent = GameObject.Find(Global.PIECE_PARENT);
			if (parent != null)
			{
				m_piece.transform.SetParent(parent.transform);
				ToolsFunctions.SetLayer(m_piece, parent.layer, true);
			}
		}

		/// <summary>
		/// Copies the cell, names and fall flags into the object's Piece component, which touch input reads.
		/// </summary>
		public void refreshComponent()
		{
			if (m_piece == null)
				return;
			Piece info = m_piece.GetComponent<Piece>();
			if (info == null)
			{
				info = m_piece.AddComponent<Piece>();
			}
			info.x = x;
			info.y = y;
			info.strName = name;
			info.colorName = pieceColor;
			info.isCrushing = isCrushing;
			info.isDroping = _isDroping;
			info.dropSpeed = dropSpeed;
		}

		public void ChangeRenderOrder(PieceRenderOrder order)
		{
			if (spriteRender != null)
			{
				spriteRender.sortingOrder = (int)order;
			}
		}

		/// <summary>
		/// Nudges the piece by the shake offset and back over the shake time; isShaking holds meanwhile.
		/// </summary>
		public void ShakeSlightly(ShakeInfo info, bool isBomb)
		{
			if (m_piece == null)
				return;
			isShaking = true;
			Vector3 origin = Common.getPiecePosition(x, y);
			origin.z = m_piece.transform.position.z;
			LeanTween.move(m_piece, origin + info.offset, info.time / 2f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.move(m_piece, origin, info.time / 2f).setDelay(info.time / 2f).setEase(LeanTweenType.easeInQuad);
			// Not tied to the object, so a cancelled tween cannot leave the piece marked as shaking.
			LeanTween.delayedCall(info.time, () => { isShaking = false; });
		}

		public void StartDrop()
		{
			isDroping = true;
			refreshComponent();
		}

		/// <summary>
		/// Moves the object toward the target at dropSpeed (world units a second), which grows by
		/// Constants.pieceDropAccelerate each update. A portal drop first falls to the disappear point,
		/// then jumps to shownPos and goes on to the cell.
		/// </summary>
		public void UpdatePosition(float dt)
		{
			if (m_piece == null)
				return;
			dropSpeed += Constants.pieceDropAccelerate;
			Vector3 pos = m_piece.transform.position;
			float step = dropSpeed * dt;
			if (_portalPending)
			{
				Vector2 next = Vector2.MoveTowards(new Vector2(pos.x, pos.y), new Vector2(_disappearPosX, _disappearPosY), step);
				if (next.x == _disappearPosX && next.y == _disappearPosY)
				{
					_portalPending = false;
					m_piece.transform.position = new Vector3(shownPos.x, shownPos.y, pos.z);
					Vector3 cell = Common.getPiecePosition(x, y);
					targetPosX = cell.x;
					targetPosY = cell.y;
				}
				else
				{
					m_piece.transform.position = new Vector3(next.x, next.y, pos.z);
				}
				return;
			}
			Vector2 moved = Vector2.MoveTowards(new Vector2(pos.x, pos.y), new Vector2(targetPosX, targetPosY), step);
			m_piece.transform.position = new Vector3(moved.x, moved.y, pos.z);
		}

		/// <summary>
		/// On reaching the target, falls on when the cell below is free; otherwise lands.
		/// </summary>
		public void CheckGridChanged()
		{
			if (m_piece == null || _portalPending)
				return;
			Vector3 pos = m_piece.transform.position;
			if (pos.x != targetPosX || pos.y != targetPosY)
				return;
			if (getGrid().checkDrop())
				return;
			dropSpeed = 0f;
			isDroping = false;
			refreshComponent();
			onLanded();
		}

		public virtual void onLanded()
		{
			if (isLandToCrush)
			{
				isLandToCrush = false;
				onCrush("Special");
			}
			else
			{
				GridManager.Instance().pieceLandedCheck(this);
			}
		}

		/// <summary>
		/// One hit: takes a hit point and counts the piece toward the level goals.
		/// </summary>
		public virtual void onCrush(string origin = "")
		{
			hp--;
			GridManager.Instance().targetManager.CrushPiece(this);
		}

		/// <summary>
		/// p[0] is the event, p[1] the colour, p[2] (when sent) the direction from the event's origin.
		/// </summary>
		public void onEventHappen(string[] p)
		{
			string eventName = p[0];
			string direction = p.Length > 2 ? p[2] : string.Empty;
			if (eventName == "NormalAffect")
			{
				onNormalAffect();
			}
			else if (eventName.EndsWith("Affect"))
			{
				onSpecialAffect();
			}
			else if (eventName == "Striped")
			{
				onStriped();
			}
			else if (eventName == "Wrapped" || eventName == "Xshape" || eventName == "Bomb")
			{
				onCrush("Special");
				onSpecialAffect(eventName, direction);
			}
			else if (eventName == "Coloring")
			{
				onColoring(p.Length > 1 ? p[1] : string.Empty);
			}
			else if (eventName.StartsWith("To"))
			{
				ToSpecial(eventName);
			}
		}

		public virtual void onNormalAffect()
		{
		}

		public virtual void onSpecialAffect()
		{
		}

		public virtual void onSpecialAffect(string eventName, string direction)
		{
		}

		public virtual void onStriped()
		{
			specialCrush = "Striped";
			onCrush("Striped");
		}

		public virtual void onBomb()
		{
			onCrush("Special");
		}

		public virtual void onColoring(string color)
		{
		}

		public virtual void setEffectActive(bool active)
		{
		}

		/// <summary>
		/// Replaces this piece, in its cell's middle layer, by the special of the same colour named by a
		/// conversion event ("ToStripedH/V", "ToWrapped", "ToXshape", "ToFish") or by a piece name
		/// ("striped", "wrapped", "xshape", "fish", "bomb" = rainbow).
		/// </summary>
		public virtual void ToSpecial(string kind)
		{
			BasePiece special;
			switch (kind)
			{
				case "ToStripedH":
				case "ToStripedV":
				case "striped":
					special = new Bomb(x, y, "Little");
					break;
				case "ToWrapped":
				case "wrapped":
					special = new Wrapped(x, y, pieceColor);
					break;
				case "ToXshape":
				case "xshape":
					special = new XShape(x, y, pieceColor);
					break;
				case "ToFish":
				case "fish":
					special = new Fish(x, y, pieceColor);
					break;
				case "bomb":
					special = new Rainbow(x, y, "rainbow", 10);
					break;
				default:
					return;
			}
			if (m_piece != null)
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);
				m_piece = null;
			}
			GridManager.Instance().m_grids[x, y].middlePiece = special;
			special.refreshComponent();
		}
	}
}
