// Stand-in for Cross Platform Native Plugins (VoxelBusters.NativePlugins): the share sheet. ShowView
// prints the shared text and keeps the sheet; the completion callback runs only when the host
// closes it with NPBinding.Sharing.Close(result), never by itself.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions
    {
        MESSAGE,
        MAIL,
        SOCIAL_NETWORK
    }

    public enum eShareResult
    {
        CLOSED,
        COMPLETED
    }

    public delegate void SharingCompletion(eShareResult result);

    public class ShareSheet
    {
        public string Text;
        public eShareOptions[] ExcludedShareOptions;
        public Texture2D Image { get; private set; }

        public void AttachImage(Texture2D image)
        {
            Image = image;
        }
    }

    public class NativeUI
    {
        // There is no iPad popover here: the call does nothing.
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class Sharing
    {
        // The last sheet shown, and the callback waiting for it to close.
        public ShareSheet LastShared;
        public SharingCompletion Pending;

        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            LastShared = sheet;
            Pending = onCompletion;
            Debug.Log("Share: " + sheet.Text);
        }

        // The host closes the open share view; its callback gets the result.
        public void Close(eShareResult result)
        {
            var callback = Pending;
            Pending = null;
            if (callback != null) callback(result);
        }
    }

    public static class NPBinding
    {
        public static readonly NativeUI UI = new NativeUI();
        public static readonly Sharing Sharing = new Sharing();
    }
}
