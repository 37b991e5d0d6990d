// Stand-in for the native sharing bridge SNSManager: sends nothing anywhere; keeps each post, alert and mail it was
// given, and grants access once OAuthRequest has asked, as a user who approves would.
using System.Collections.Generic;

public static class SNSManager
{
	public class Post
	{
		public string Service;
		public string Message;
		public byte[] Image;
		public string Suffix;
	}

	public static bool Initialized { get; private set; }
	public static bool AccessGranted { get; private set; }
	public static readonly List<Post> Posts = new List<Post>();
	public static readonly List<string[]> Alerts = new List<string[]>();
	public static readonly List<string[]> Mails = new List<string[]>();

	public static void Initialize()
	{
		Initialized = true;
	}

	public static void OAuthRequest()
	{
		AccessGranted = true;
	}

	public static bool IsAccessTwitter()
	{
		return AccessGranted;
	}

	public static void PostTweet(string message, string suffix)
	{
		Posts.Add(new Post { Service = "sns", Message = message, Suffix = suffix });
	}

	public static void PostTweet(string message, byte[] image, string suffix)
	{
		Posts.Add(new Post { Service = "sns", Message = message, Image = image, Suffix = suffix });
	}

	public static void PostLine(string message)
	{
		Posts.Add(new Post { Service = "chat", Message = message });
	}

	public static void SendFeedback(string subject, string address, string body)
	{
		Mails.Add(new string[] { subject, address, body });
	}

	public static void AlertView(string title, string message)
	{
		Alerts.Add(new string[] { title, message });
	}

	/// <summary>Stand-in only: forgets what was kept, for a new test.</summary>
	public static void Reset()
	{
		Initialized = false;
		AccessGranted = false;
		Posts.Clear();
		Alerts.Clear();
		Mails.Clear();
	}
}
