// Plain stand-ins for the online services the game calls: the leaderboard, sharing a screenshot and
// the platform sign-in. Nobody is signed in, so nothing leaves the machine; each records the call.

/// <summary>Stand-in for the leaderboard service: the score is kept, not published.</summary>
public class LeaderBoardManager
{
	public static readonly LeaderBoardManager Instance = new LeaderBoardManager();

	/// <summary>The last score handed over.</summary>
	public int? LastScore { get; private set; }

	public void PublishScore(int score)
	{
		LastScore = score;
	}
}

/// <summary>Stand-in for the sharing service: nobody is signed in, so the upload only counts the request.</summary>
public class TwitterHandler
{
	public static readonly TwitterHandler Instance = new TwitterHandler();

	public int UploadsRequested { get; private set; }

	public void UploadScreenshotAfterLogin()
	{
		UploadsRequested++;
	}
}

/// <summary>Stand-in for the platform sign-in: asking to sign in is counted and always fails.</summary>
public class IOS_GameCenterManager
{
	public static readonly IOS_GameCenterManager Instance = new IOS_GameCenterManager();

	public int AuthenticationsRequested { get; private set; }

	public bool Authenticate()
	{
		AuthenticationsRequested++;
		return false;
	}
}
