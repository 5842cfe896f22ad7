// The start (host/): stand-in doing Unity's part. Builds the first scene, "Loader": the version check and the socket holder.
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// Canvas
    ///   InitialLoaderBg          the splash shown while the version is checked
    ///   Loader {Loader}          slider: Loader/Slider
    ///   UpdateDialog {UpdateDialog}   Text, Slider, CloseButton
    ///   AlertDialog {AlertDialog}     Text, CloseButton
    /// SocketController {SocketController}
    /// </summary>
    public static class FirstScene
    {
        public static void Build()
        {
            GameObject canvas = Ui.Root("Canvas");
            canvas.AddComponent<Canvas>();

            GameObject splash = Ui.Child(canvas, "InitialLoaderBg");
            splash.AddComponent<Image>();
            Ui.Text(splash, "Text", "Loading...");

            GameObject loaderGo = Ui.Child(canvas, "Loader");
            Loader loader = loaderGo.AddComponent<Loader>();
            loader.slider = Ui.Slider(loaderGo, "Slider");
            loader.initialLoaderBg = splash;
            loader.updatePanel = BuildUpdateDialog(canvas);
            loader.dialog = BuildAlertDialog(canvas, "AlertDialog");

            GameObject socket = new GameObject("SocketController");
            socket.AddComponent<SocketController>();

            Filler.Fill(canvas, socket);
        }

        /// <summary>
        /// The update panel: a message, the download's progress and a close button. url is where
        /// the update file is served, on the server that the project's address setting names.
        /// </summary>
        public static UpdateDialog BuildUpdateDialog(GameObject parent)
        {
            GameObject go = Ui.Child(parent, "UpdateDialog");
            go.AddComponent<Image>();
            UpdateDialog dialog = go.AddComponent<UpdateDialog>();
            dialog.url = "http://" + Aptitude.SFSConnect.defaultHost + ":9097/wheelgame/update/NPL-Live.exe";
            dialog.text = Ui.Text(go, "Text");
            dialog.slider = Ui.Slider(go, "Slider");
            Ui.Button(go, "CloseButton", dialog.Close, "CLOSE");
            return dialog;
        }

        /// <summary>
        /// A message box: its Text and a close button that hides it and raises onClose.
        /// </summary>
        public static AlertDialog BuildAlertDialog(GameObject parent, string name, string message = "")
        {
            GameObject go = Ui.Child(parent, name);
            go.AddComponent<Image>();
            AlertDialog dialog = go.AddComponent<AlertDialog>();
            dialog.text = Ui.Text(go, "Text", message);
            dialog.closeButton = Ui.Button(go, "CloseButton", dialog.OnClose, "OK");
            return dialog;
        }
    }
}
