/*
 * Saves a numbered series of PNG screenshots while capture is on. StartCapture builds a folder
 * name from the current local time, creates that folder under the parent of the application's data
 * folder, and raises the flag. Update then adds frame time and takes one shot each time the total
 * passes the interval. StopCapture only clears the flag. The shot counter is never reset, so
 * numbering carries on across capture sessions.
 */
using UnityEngine;
using System;
namespace Torravan
{
    public class CaptureScreen : SingletonMono<CaptureScreen>
    {

        float captureTime;
        int captureCnt;
        bool isCapture;
        string dirName;

        float captureInterval = 0.5f;


        //=========================================//
        //
        // 生成・初期化
        //
        public static CaptureScreen Create(GameObject go)
        {
            CaptureScreen inst = go.AddComponent<CaptureScreen>();
            inst.Init();

            return inst;
        }

        void Init()
        {
        }


        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (!isCapture)
            {
                return;
            }

            // インターバルごとにキャプチャ
            captureTime += Time.deltaTime;
            if (captureTime > captureInterval)
            {
                // {0:D6} pads the counter to six digits, so a counter of 6 gives capture000006.png
                // and the names sort in shot order.
                string picName = string.Format(dirName + "/capture{0:D6}.png", captureCnt);
                captureCnt++;

                Application.CaptureScreenshot(picName);

                // The timer goes back to zero rather than having the interval subtracted, so any
                // overshoot is dropped and shots come slightly more than one interval apart.
                captureTime = 0;
            }
        }

        public void StartCapture()
        {
            DateTime dt = DateTime.Now;
            // The fields are zero-padded and dot-separated, which gives one folder per second; two
            // starts within the same second share a folder.
            string nowDate = string.Format("{0:D4}.{1:D2}.{2:D2}.{3:D2}.{4:D2}.{5:D2}",
                                           dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second); ;

            dirName = "Capture/" + nowDate;

            string dirPath = Application.dataPath + "/../" + dirName;
            if (!System.IO.Directory.Exists(dirPath))
            {
                System.IO.Directory.CreateDirectory(dirPath);
            }

            isCapture = true;
        }

        public void StopCapture()
        {
            isCapture = false;
        }

        /// <summary>
        /// The value is not checked: zero or a negative interval means the timer passes it after
        /// any frame with positive deltaTime, so a shot is taken every frame.
        /// </summary>
        public void SetCaptureInterval(float captureInterval)
        {
            this.captureInterval = captureInterval;
        }

    }
}
