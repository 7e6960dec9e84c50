// Stand-in for VoxelBusters Native Plugins (tweet, share and rate-app: a device service). Nothing is
// sent anywhere: each call records what would have been shared or asked, for the host to read.
using UnityEngine;
using VoxelBusters.NativePlugins;

public class NPBinding : MonoBehaviour
{
    public static Twitter Twitter { get; } = new Twitter();
    public static Sharing Sharing { get; } = new Sharing();
    public static Utility Utility { get; } = new Utility();
}

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED, FAILED, COMPLETED }
    public enum eTwitterComposerResult { CANCELLED, DONE }

    public class Twitter : MonoBehaviour
    {
        public delegate void TWTRTweetCompletion(eTwitterComposerResult _result);
        /// <summary>The last tweet composed: its message and image.</summary>
        public string sharedMessage { get; private set; }
        public Texture2D sharedImage { get; private set; }

        public bool Initialise() => NPBinding.Sharing.twitterAvailable;
        public void ShowTweetComposerWithImage(string _message, Texture2D _texture, TWTRTweetCompletion _onCompletion)
        {
            sharedMessage = _message;
            sharedImage = _texture;
            _onCompletion?.Invoke(eTwitterComposerResult.DONE);
        }
    }

    public class Sharing : MonoBehaviour
    {
        /// <summary>Whether the device has a Twitter account; the host or a test may say no.</summary>
        public bool twitterAvailable = true;
        public bool IsTwitterShareServiceAvailable() => twitterAvailable;
    }

    public class RateMyApp : MonoBehaviour
    {
        /// <summary>How many times the review prompt was shown.</summary>
        public int timesAsked { get; private set; }
        public void AskForReviewNow() => timesAsked++;
    }

    public class Utility : MonoBehaviour
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyAppSettings
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class UtilitySettings
    {
        public RateMyAppSettings RateMyApp { get; } = new RateMyAppSettings();
    }

    public class NPSettings
    {
        public static UtilitySettings Utility { get; } = new UtilitySettings();
    }
}
