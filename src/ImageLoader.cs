/*
 * Loads images from URLs into sprites one at a time and keeps a disk copy of each. LoadImage
 * queues a request, switching to a local file URL when a copy already exists, and BeginTask starts
 * one coroutine for the head of the queue. When it finishes, TaskComplete builds the sprite,
 * stores it in memory and as a PNG named by the URL's MD5, and hands it to every queued request
 * with that exact URL. It then starts the next request. Instance is only set once Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ImageLoader : MonoBehaviour
{
    private static ImageLoader instance;
    /// <summary>
    /// Pending requests in order; element 0 is the one being downloaded while working is true.
    /// </summary>
    private List<Task> taskList = new List<Task>();
    /// <summary>
    /// In-memory sprites, keyed by the exact string passed to TaskComplete.
    /// </summary>
    private Dictionary<string, Sprite> imageCache = new Dictionary<string, Sprite>();
    private bool working;
    private string ImageCachePath;

    public static ImageLoader Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake() {
        instance = this;
        ImageCachePath = Application.persistentDataPath + "/CacheImage";
    }
    public void LoadImage(string url, System.Action<Sprite> completeAction)
    {
        if (string.IsNullOrEmpty(url))
        {
            // A null or empty URL is answered at once with null, and nothing is queued.
            completeAction(null);
        }
        else
        {
            string md5 = GALTAVIO.StringUtil.MD5(url);
            if (imageCache.ContainsKey(url) || hasCache(url))
            {
                //强制从本地获取
                string path = @"file://" + ImageCachePath + "/" + md5 + ".png";
                taskList.Add(new Task(path, completeAction));
            }
            else
            {
                taskList.Add(new Task(url, completeAction));
            }
            BeginTask();
        }
    }

    private bool hasCache(string url) {
        return System.IO.File.Exists(ImageCachePath + "/" + GALTAVIO.StringUtil.MD5(url) + ".png");
    }

    private void BeginTask()
    {
        // The working flag keeps a single download in flight, and later requests wait in taskList.
        if (!working && taskList.Count > 0)
        {
            working = true;
            StartCoroutine(DownloadImage(taskList[0].Url, TaskComplete));
        }
    }

    private IEnumerator DownloadImage(string url, System.Action<string, Texture2D> completeAction)
    {
        // 通过网络请求取得图片
        UnityEngine.Networking.UnityWebRequest request = new UnityEngine.Networking.UnityWebRequest(url);
        UnityEngine.Networking.DownloadHandlerTexture texDl = new UnityEngine.Networking.DownloadHandlerTexture(
 true);
        request.downloadHandler = texDl;
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            completeAction(url, null);
        }
        else
        {
            //net/local
            completeAction(url, texDl.texture);
        }
        request.Dispose();
    }

    private void TaskComplete(string url, Texture2D texture)
    {
        // This is cleared first so that the BeginTask call at the end can start the next queued
        // request.
        working = false;
        Sprite sprite = null;

        if (!imageCache.ContainsKey(url))
        {
            //如果不是从本地获取的  缓存到本地
            if (texture != null)
            {
                // A pivot of (0,0) puts the sprite's origin at its bottom-left corner.
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                imageCache[url] = sprite;
            }

            //保存到本地
            try {
                byte[] content = texture.EncodeToPNG();
                if (!System.IO.Directory.Exists(ImageCachePath))
                {
                    System.IO.Directory.CreateDirectory(ImageCachePath);
                }
                System.IO.FileStream fs = System.IO.File.Open(ImageCachePath + "/" + GALTAVIO.StringUtil.MD5(url) + ".png", System.IO.FileMode.Create);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                bw.Write(content);
                fs.Close();
            }
            catch (System.Exception e){
                Debug.Log("devtag 缓存到本地:" + e);
            }
        }
        else
        {
            sprite = imageCache[url];
        }

        // Walking backwards lets RemoveAt drop matches without skipping the next entry. A failed
        // download hands null to each of them.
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
}

public class Task
{
    public string Url;
    public System.Action<Sprite> callback;
    public Task(string _url, System.Action<Sprite> _callback)
    {
        Url = _url;
        callback = _callback;
    }
}
