/*
 * Loads bytes from a file or HTTP URL on a thread-pool task. It then posts back through
 * GameLoop.Post to create a Sprite named after the file and set it on the Image, with an optional
 * cache of sprites keyed by URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Utilities
{
    public static class ImageDownloader
    {
        /// <summary>
        /// One client is shared by every download; a request longer than 10 seconds faults the
        /// task, and the failure is logged.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>
        /// Written only in the posted continuation, never on the pool thread.
        /// </summary>
        static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

        /// <summary>
        /// Loads the picture at url off the main thread and sets it on the next frame. A failed load
        /// is logged and leaves the image as it was.
        /// </summary>
        public static void DownloadImage(Image image, string url, bool useCache)
        {
            Sprite cached;
            // A null url skips the lookup; new Uri(null) then throws inside the task, and that
            // failure is logged.
            if (useCache && url != null && cache.TryGetValue(url, out cached))
            {
                image.sprite = cached;
                return;
            }
            Task.Run(async () =>
            {
                Uri uri = new Uri(url);
                // file: URIs are read from disk; any other URI is fetched with an HTTP GET.
                return uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : await client.GetByteArrayAsync(uri);
            }).ContinueWith(task => GameLoop.Post(() =>
            {
                if (task.IsFaulted)
                {
                    Debug.LogError("Image download failed: " + url + " " + task.Exception.GetBaseException().Message);
                    return;
                }
                Sprite sprite = new Sprite { name = Path.GetFileName(new Uri(url).LocalPath) };
                if (useCache)
                {
                    // Only a successful load is cached, so a failed URL is tried again on the next
                    // call.
                    cache[url] = sprite;
                }
                image.sprite = sprite;
            }));
        }
    }
}
