/*
 * Shows a dialog with Yes and No buttons, a "Connecting" label and a spinning mark, and keeps
 * requesting a fixed page while the dialog exists. Create instantiates the prefab under a parent,
 * attaches this component and wires the buttons in Init. isFinish gates the requests. Update
 * starts the StartWWW coroutine only when no request is running, and the coroutine sets the flag
 * again once its WWW completes, so the requests run one after another. OnDestroy destroys the
 * dialog object.
 */
using System.Collections;
using UnityEngine;

namespace Torravan
{
    public class NetworkDialog : MonoBehaviour
    {
	    private GameObject dialog;
        private string url = "http://www.game-publisher.example/jp/mobile";
        /// <summary>
        /// Starts true, so the first Update launches a request at once.
        /// </summary>
        private bool isFinish = true;
        
        public static NetworkDialog Create(GameObject parent, SimpleButtonBase.buttonCallBack cbYes, SimpleButtonBase.buttonCallBack cbNo)
        {
            GameObject prefab = BundleResource.Load<GameObject>("Dialog/NetworkDialog.prefab");
            var go = Instantiate(prefab) as GameObject;
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            var nDialog = go.AddComponent<NetworkDialog>();
            nDialog.Init(cbYes,cbNo);
            return nDialog;
        }
        
        void Awake()
		{
        }
        
        private void Init(SimpleButtonBase.buttonCallBack cbYes, SimpleButtonBase.buttonCallBack cbNo)
        {
            dialog = gameObject;
            var labelTextGo = gameObject.transform.FindChild("Label").gameObject;
            var label = labelTextGo.GetComponent<UILabel>();
            label.text = "Connecting";
            
            //Noボタンのほう
            var BtnNo = gameObject.transform.FindChild("ButtonNo").gameObject;
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(BtnNo, cbNo);
            
            //Yesボタンのほう
            var BtnYes = gameObject.transform.FindChild("ButtonYes").gameObject;
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(BtnYes, cbYes);
            
            var markGo = gameObject.transform.FindChild("Mark").gameObject;
            
            //くるくる回転してるようなのを表示
            Vector3 beAmounnt = new Vector3(0, 0, -2);
            Hashtable args = new Hashtable();
            args["amount"] = beAmounnt;
            args["time"] = 1f;
            args["looptype"] = iTween.LoopType.loop;
            args["easetype"] = iTween.EaseType.linear;

            iTween.RotateBy(markGo,args);
            
            // デプス調整を行う
            int offset = 20;
            UIManager.AddDepthOffset(dialog, offset);
        }
        
        void Start()
		{
        }
        
        void Update()
		{
            if(isFinish){
                isFinish = false;
                // Starting the coroutine by name lets StopCoroutine("StartWWW") stop it by the
                // same name.
                StartCoroutine("StartWWW");
            }
        }
        
        void OnDestroy()
		{
			//viewの削除
			if(dialog){
				Destroy(dialog);
				dialog = null;	
			}
        }
        
        private IEnumerator StartWWW()
		{
            WWW www = new WWW(url);
            // Yielding a WWW resumes once the download is done, whether it succeeded or failed;
            // the result is not read.
            yield return www;
            isFinish = true;
        }
    }
}
