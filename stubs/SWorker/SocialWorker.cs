// Stand-in for SocialWorker (the native share plugin, a device): shares nothing, records each post and answers with the result the host set.
using System;
using System.Collections.Generic;

namespace SWorker
{
    public enum SocialWorkerResult
    {
        Success,
        NotAvailable
    }

    public static class SocialWorker
    {
        /// <summary>One share the game asked for: Service is "Twitter", "Line" or "Chooser".</summary>
        public class Post
        {
            public string Service;
            public string Message;
            public string ImagePath;
        }

        /// <summary>Host: every share asked for, oldest first.</summary>
        public static readonly List<Post> Posts = new List<Post>();

        /// <summary>Host: the result every share reports.</summary>
        public static SocialWorkerResult Result = SocialWorkerResult.Success;

        public static void PostTwitter(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Record("Twitter", message, imagePath, onResult);
        }

        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Record("Line", message, imagePath, onResult);
        }

        public static void CreateChooser(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Record("Chooser", message, imagePath, onResult);
        }

        private static void Record(string service, string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Posts.Add(new Post { Service = service, Message = message, ImagePath = imagePath });
            if (onResult != null) onResult(Result);
        }
    }
}
