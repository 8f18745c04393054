/*
 * Fetches images by URL one at a time and gives each caller a Sprite. Sprites are kept in memory,
 * and PNG copies are kept on disk under a name from StringCategory.MD5. LoadImage queues a task,
 * and BeginTask starts a coroutine for the head of the queue when none is running. TaskComplete
 * builds and caches the sprite, answers every queued task with the same URL, then starts the next
 * task. Instance is set only once the component's Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

namespace ALRITRA
{
    public class WebImageManager : MonoBehaviour
    {
        private static WebImageManager instance;
        public static WebImageManager Instance { get { return instance; } }

        private List<Task> taskList = new List<Task>();
        private Dictionary<string, Sprite> imageCache = new Dictionary<string, Sprite>();
        private string ImageCachePath;
        private Rect spriteRect = new Rect(0, 0, 50, 50);
        private Vector2 pivot = new Vector2(0.5f, 0.5f);
        private bool working;
        class Task
        {
            public string Url { get; set; }
            public Action<Sprite> callback { get; set; }

            public Task(string _url, Action<Sprite> _callback)
            {
                Url = _url;
                callback = _callback;
            }
        }

        void Awake()
        {
            instance = this;
            ImageCachePath = Application.persistentDataPath + "/ImageCache";
            Debug.Log("haha:" + ImageCachePath);
        }

        public void LoadImage(string url, Action<Sprite> completeAction)
        {
            // An empty URL is answered at once with null.
            if (string.IsNullOrEmpty(url))
            {
                completeAction(null);
                return;
            }
            string urlmd5 = StringCategory.MD5(url);
            if (imageCache.ContainsKey(url) || hasCache(url))
            {
                string fileUrl = "file://" + ImageCachePath + "/" + urlmd5 + ".png";
                taskList.Add(new Task(fileUrl, completeAction));
            }
            else
            {
                taskList.Add(new Task(url, completeAction));
            }

            BeginTask();
        }

        void BeginTask()
        {
            if (!working && taskList.Count > 0)
            {
                working = true;
                StartCoroutine(DownloadImage(taskList[0].Url, TaskComplete));
            }
        }

        void TaskComplete(string url, Texture2D texture)
        {
            working = false;

            Sprite sprite = null;
            // A URL already in memory reuses its sprite. Otherwise a downloaded texture becomes a
            // sprite covering the whole texture with its pivot at the bottom left, and the texture
            // is written to disk.
            if (!imageCache.ContainsKey(url))
            {
                if (texture != null)
                {
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                    imageCache[url] = sprite;
                    byte[] bytes = texture.EncodeToPNG();
                    if (!Directory.Exists(ImageCachePath))
                    {
                        Directory.CreateDirectory(ImageCachePath);
                    }

                    string urlmd5 = StringCategory.MD5(url);
                    FileStream fileStream = File.Open(ImageCachePath + "/" + urlmd5 + ".png", FileMode.Create);
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    binaryWriter.Write(bytes);
                    fileStream.Close();
                }
            }
            else
            {
                sprite = imageCache[url];
            }

            // Walks backwards so RemoveAt does not skip entries; after a failed download, every
            // matching caller receives null.
            for (int i = taskList.Count - 1; i >= 0; i--)
            {
                if (string.Equals(taskList[i].Url, url))
                {
                    taskList[i].callback(sprite);
                    taskList.RemoveAt(i);
                }
            }


            BeginTask();
        }

        IEnumerator DownloadImage(string url, Action<string, Texture2D> completeAction)
        {
            using WWW www = new WWW(url);
            yield return www;
            // Any error passes null, which TaskComplete treats as no image.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                completeAction(url, www.texture);
            }
            else
            {
                completeAction(url, null);
            }
        }

        bool hasCache(string url)
        {
            string urlmd5 = StringCategory.MD5(url);
            return File.Exists(ImageCachePath + "/" + urlmd5 + ".png");
        }

    }
}
