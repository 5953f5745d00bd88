/*
 * Shows a short notice whose text is picked from GoodsManager's TiShiType, then after 1.5 seconds
 * sets the Animator's state parameter to 1. When hidden, it turns off the map camera's operable
 * flag, which the model tap handler checks before it reacts.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UITiShiFanKui : BaseWindow
    {

        public Text TiShiText;



        protected override void OnShow(params object[] param)
        {


            // Each value is tested on its own; a value that matches no branch leaves the text as
            // it was last set.
            if (GoodsManager.Singleton.TiShiType == 1)
            {
                TiShiText.text = "Unlocked Item!";
            }

            if (GoodsManager.Singleton.TiShiType == 2)
            {
                TiShiText.text = "Purchase Succeed!";
            }

            if (GoodsManager.Singleton.TiShiType == 3)
            {
                TiShiText.text = "Purchase Failed,insufficient balance!";
            }

            if (GoodsManager.Singleton.TiShiType == 5)
            {
                TiShiText.text = "Not Enough Stars!";
            }

            if (GoodsManager.Singleton.TiShiType == 6)
            {
                TiShiText.text = "Refresh！";
            }  



            StartCoroutine(Wait());



        }

        void Update()
        {


        }

        IEnumerator Wait()
        {

            yield return new WaitForSeconds(1.5f);

            transform.GetComponent<Animator>().SetInteger("state", 1);

        }


        protected override void OnHide()
        {
            base.OnHide();
            // This runs on every hide, so after any notice map taps stay off until something sets
            // operable again.
            if (MapCamera.current != null)
            {
                MapCamera.current.operable = false;

            }
        }
    }
