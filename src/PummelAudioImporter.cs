/*
 * Loads an mp3, wav or ogg file as a Unity AudioClip and wraps it in a PummelAudioClip meta asset
 * tagged with "Audio", its format and a duration tag. Load first gets or creates the meta asset.
 * GetAudioClip then reads the file through a UnityWebRequest, blocking until it finishes, and
 * hands the clip back through a list that stays empty on failure.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class PummelAudioImporter : PummelAssetImporter
{
    public override List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground,
        bool forceNewGuid = false)
    {
        string name = file.Name;
        string fullName = file.FullName;
        AudioType audioType = AudioType.UNKNOWN;
        string fileExtensionTag = "Unknown";
        // The match is case-sensitive, so an extension such as ".MP3", or any other format, keeps
        // AudioType.UNKNOWN and the "Unknown" tag.
        switch (file.Extension)
        {
            case ".mp3":
                audioType = AudioType.MPEG;
                fileExtensionTag = "mp3";
                break;
            case ".wav":
                audioType = AudioType.WAV;
                fileExtensionTag = "wav";
                break;
            case ".ogg":
                audioType = AudioType.OGGVORBIS;
                fileExtensionTag = "ogg";
                break;
        }
        

        PummelAudioClip pummelAudioClip = TryCreateOrLoadMetaAsset<PummelAudioClip>(file, false, forceNewGuid);
        if (pummelAudioClip != null)
        {
            List<AudioClip> audioClips = new List<AudioClip>();
            // GetAudioClip adds at most one clip, so an empty list means the request failed.
            GetAudioClip(name, fullName, audioType, audioClips);
            AudioClip loadedClip = null;
            if (audioClips.Count > 0)
                loadedClip = audioClips[0];

            //Early exit - failed to open the file, User may not have permissions? Or be locking it
            if (loadedClip == null)
            {
                Debug.LogError("Failed creating audio clip " + fullName);
                return null;
            }
            
            // HideAndDontSave keeps the clip out of the hierarchy, out of scene saving and out of
            // unused-asset unloading.
            loadedClip.hideFlags = HideFlags.HideAndDontSave;

            pummelAudioClip.UnityAudioClip = loadedClip;
            pummelAudioClip.assetFolder = "/Audio/";
            pummelAudioClip.AddTag("Audio");
            pummelAudioClip.AddTag(fileExtensionTag);
            pummelAudioClip.CalculateAndAddDurationTag();
            return new List<ModAssetExternal>() {pummelAudioClip};
        }
        else
        {
            Debug.LogError("Cannot load Audio file. File in use " + fullName);
            return null;
        }
    }

    private void GetAudioClip(string fileName, string filePath, AudioType audioType, List<AudioClip> audioClips)
    {
        var myRequest = UnityWebRequestMultimedia.GetAudioClip(filePath, audioType);
        myRequest.SendWebRequest();
        // Polls until the request completes, so this method blocks the calling thread for the
        // whole read.
        while (!myRequest.isDone)
        {
        } //wait until audio is loaded!

        if (myRequest.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(myRequest.error);
            return;
        }

        AudioClip myClip = DownloadHandlerAudioClip.GetContent(myRequest);
        myClip.name = fileName;
        audioClips.Add(myClip);
    }
}
