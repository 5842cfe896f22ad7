/*
 * Downloads a file from url while showing progress, writes it in chunks to the TEMP folder, then
 * launches it and quits the application. Upgrade starts DownloadAndSave, which starts ShowProgress
 * to poll the request every 0.1 seconds while it waits. Once the download completes, WriteAllBytes
 * saves and runs the file. Close disposes an unfinished request and hides the dialog.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UpdateDialog : MonoBehaviour
{

    public string url;
    string pathToDownload;

    public Text text;


    WWW www;

    public Slider slider;

    void Start()
    {
        // This 0 to 1 range matches the fractional progress values assigned below.
        slider.minValue = 0;
        slider.maxValue = 1;
    }


    public void Upgrade()
    {
        UnityEngine.Debug.Log("" + Environment.GetEnvironmentVariable("TEMP"));
        // Uses a fixed file name under the TEMP folder; FileMode.Create overwrites any existing
        // file there.
        pathToDownload = Environment.GetEnvironmentVariable("TEMP") + "\\NPL-Live.exe";
        StartCoroutine(DownloadAndSave());
    }
    public void Close()
    {
        StopCoroutine(DownloadAndSave());
        StopCoroutine(ShowProgress(www));
        if(www!=null && !www.isDone)
        {
            www.Dispose();
        }
       
        gameObject.SetActive(false);
    }

    IEnumerator DownloadAndSave()
    {
        text.text = "Downloading...";
        www = new WWW(url);
        StartCoroutine(ShowProgress(www));

        yield return www;

        // On error nothing is written and nothing is launched.
        if (www.error != null)
        {
            text.text = "Download failed\n" + www.error;
            yield break;
        }

        var bytes = www.bytes;
        text.text = "Saving to disk...";
        WriteAllBytes(pathToDownload, bytes);
    }

    IEnumerator ShowProgress(WWW www)
    {
        while(!www.isDone)
        {
            // The "F" format rounds progress to two decimals before it is converted back to a
            // float.
            slider.value = Convert.ToSingle(www.progress.ToString("F"));
            text.text = "Downloading...\n" + string.Format("{0:P1}", www.progress);
            yield return new WaitForSeconds(.1f);
        }
    }

    private void WriteAllBytes(string fileName, byte[] bytes, int chunkSizeDesired = 1024 * 4)
    {
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(fileStream);
        int chunkSize;

        int bytesLeft = bytes.Length;
        int counter = 0;
        while (bytesLeft > 0)
        {
            // Example: 10000 bytes with the default 4096-byte chunk are written as 4096, 4096,
            // then 1808.
            chunkSize = Mathf.Min(chunkSizeDesired, bytesLeft);
            writer.Write(bytes, counter, chunkSize);

            counter += chunkSize;
            bytesLeft -= chunkSize;

            slider.value = (float)counter / (float)bytes.Length;
            text.text = "Saving to disk...\n" + string.Format("{0:P1}", (float)counter / (float)bytes.Length);
        }
        writer.Close();
        fileStream.Close();
        text.text = "Saved in disk";
      
        // Runs the saved file and then exits the application.
        Process.Start(fileName);
        Application.Quit();
    }
}
