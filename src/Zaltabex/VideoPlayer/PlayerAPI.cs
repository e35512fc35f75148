using System;
using Zaltabex.Nodes;

namespace Zaltabex.VideoPlayer
{
    /// <summary>
    /// The video player's (and gallery's) way back into the game: it forwards to the
    /// VideoPlayerNode that opened it, which sets itself here on Initialize.
    /// </summary>
    public static class PlayerAPI
    {
        public static VideoPlayerNode videoPlayerNode;

        public static void GoBackToScene()
        {
            videoPlayerNode.GoBackToScene();
        }

        public static void ShowQueueInScene(string disciplineID, string queue)
        {
            videoPlayerNode.ShowQueueInScene(disciplineID, queue);
        }

        public static string GetCurrentDiscipline()
        {
            return videoPlayerNode.GetCurrentDiscipline();
        }

        /// <summary>
        /// The queue as one string, ids joined with '|' (Engine splits it back on load).
        /// </summary>
        public static string GetCurrentQueue()
        {
            return string.Join("|", videoPlayerNode.GetQueue());
        }

        /// <summary>
        /// Localizes a text id, or each part of a '|'-separated list of ids (a queue), keeping the
        /// separators.
        /// </summary>
        public static string GetLocalization(string ids)
        {
            return string.Join("|", Array.ConvertAll(ids.Split('|'), id => LocalizationNode.GetString(id)));
        }

        /// <summary>
        /// Pedia screen's gallery button: shows the gallery screen.
        /// </summary>
        public static void RaiseEvent_OpenGalleryButtonPressed()
        {
            RootController.instance.loadGallery();
        }

        /// <summary>
        /// Pedia screen's record button: asks the device for the camera; the recorded video comes
        /// back as a message to AndroidPlayerController.
        /// </summary>
        public static void RaiseEvent_OpenRecordVideoInterfaceButtonPressed()
        {
            GalleryApi.openCamera(true);
        }
    }
}
