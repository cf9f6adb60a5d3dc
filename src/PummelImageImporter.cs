/*
 * Imports an image file as a Texture2D inside a PummelTexture meta asset. On the main thread the
 * bytes are read and decoded directly. On any other thread the decode runs as a main-thread
 * coroutine through UnityWebRequestTexture, and the calling thread waits on an event for the
 * texture and again for SetTextureData to run there. SetTextureData applies the asset's
 * compression, filter and wrap settings and sets m_loadedSuccessfully, which decides whether Load
 * returns the asset or null.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public class PummelImageImporter : PummelAssetImporter
{
    private EventWaitHandle m_asyncImageLoadEventWaithandle;
    private Texture2D m_asyncLoadedTexture;
    private bool m_didLoadTextureAsync = false;
    private bool m_loadedSuccessfully = false;


    /// <summary>
    /// Returns false; the second branch of Load handles being called off the main thread.
    /// </summary>
    public override bool MustRunOnMainThread()
    {
        return false;
    }

    public override List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground,
        bool forceNewGuid = false)
    {
        // These fields carry results from the coroutine and SetTextureData back to Load, so they
        // are reset for each call.
        m_asyncLoadedTexture = null;
        m_didLoadTextureAsync = false;
        m_loadedSuccessfully = false;

        string name = file.Name;
        string fullName = file.FullName;
        PummelTexture pummelTexture = TryCreateOrLoadMetaAsset<PummelTexture>(file, false, forceNewGuid);
        ModAsset exisitingModAsset = GetModAsset(pummelTexture);

        if (pummelTexture != null)
        {
            if (GameManager.IsMainThread)
            {
                if (pummelTexture != null)
                {
                    using (BinaryReader binaryReader =
                        new BinaryReader(File.OpenRead(fullName)))
                    {
                        byte[] data = binaryReader.ReadAllBytes();
                        // The 1x1 size is a placeholder that LoadImage replaces with the decoded
                        // image's size; if decoding fails, SetTextureData is never called and Load
                        // returns null.
                        Texture2D source = new Texture2D(1, 1);
                        source.name = "PummelImageImporter_" + name;
                        if (source.LoadImage(data))
                            this.SetTextureData(pummelTexture, source, name, loadingInBackground);
                    }
                }
            }
            else
            {
                this.m_asyncImageLoadEventWaithandle =
                    new EventWaitHandle(false, EventResetMode.AutoReset);
                GameManager.RunOnMainThread(() =>
                    GameManager.DoCoroutine(this.ReadAndCreateTexture("file://" + fullName)));
                // The handle is auto-reset, so a Set made before this wait still releases it once;
                // m_didLoadTextureAsync is only set after Set, when the coroutine ends.
                if (!this.m_didLoadTextureAsync)
                    this.m_asyncImageLoadEventWaithandle.WaitOne();
                // A failed request leaves the texture null, and Load returns before SetTextureData
                // runs.
                if (this.m_asyncLoadedTexture == null)
                    return null;
                // Queued on the main thread; this thread waits for it so m_loadedSuccessfully is set
                // before the result below is read.
                using (ManualResetEvent setTextureDataDone = new ManualResetEvent(false))
                {
                    GameManager.RunOnMainThread(() =>
                    {
                        try
                        {
                            if (exisitingModAsset != null)
                                exisitingModAsset.unityObjectAddressable = this.m_asyncLoadedTexture;
                            this.SetTextureData(pummelTexture, this.m_asyncLoadedTexture, name, loadingInBackground);
                        }
                        finally
                        {
                            setTextureDataDone.Set();
                        }
                    });
                    setTextureDataDone.WaitOne();
                }
            }

            return this.m_loadedSuccessfully
                ? new List<ModAssetExternal>() { pummelTexture }
                : null;
        }
        else
        {
            Debug.LogError("cannot load texture, file in use" + fullName);
            return null;
        }
    }

    private void SetTextureData(PummelTexture pummelTexture, Texture2D loadedTexture, string fileName,
        bool loadingInBackground)
    {
        if (loadedTexture)
        {
            loadedTexture.hideFlags = HideFlags.HideAndDontSave;
            loadedTexture.name = fileName;

            // Background loads pass 640 and 360 to ResizeTool.Resize through a main-thread call.
            if (loadingInBackground)
            {
                GameManager.RunOnMainThread(() =>
                    ResizeTool.Resize(loadedTexture, 640, 360, true, FilterMode.Bilinear));
            }

            PummelTextureCompression pummelTextureCompression = pummelTexture.GetCompression();
            // Compression needs both sides to be multiples of 4: a 640x360 texture is compressed,
            // while 100x50 is left as is because 50 % 4 is 2.
            if (pummelTextureCompression != PummelTextureCompression.None &&
                loadedTexture.width % 4 == 0 && loadedTexture.height % 4 == 0)
            {
                // The argument is true only for the HighQuality setting.
                loadedTexture.Compress(pummelTextureCompression == PummelTextureCompression.HighQuality);
            }

            loadedTexture.filterMode = pummelTexture.GetFilterMode();
            loadedTexture.wrapMode = pummelTexture.GetWrapMode();
            pummelTexture.UnityTexture = loadedTexture;
            pummelTexture.assetFolder = "/Textures/";
            pummelTexture.AddTag("Textures");
            this.m_loadedSuccessfully = true;
        }
        else
            Debug.LogError("Failed LoadImage for " + fileName);
    }

    private IEnumerator ReadAndCreateTexture(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(uri))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.result != UnityWebRequest.Result.Success)
                Debug.Log(webRequest.error);
            else
                this.m_asyncLoadedTexture = DownloadHandlerTexture.GetContent(webRequest);
            // Signals the waiting Load thread whether or not the request succeeded.
            this.m_asyncImageLoadEventWaithandle.Set();
        }

        this.m_didLoadTextureAsync = true;
    }
}
