/// <summary>
/// Serializable snapshot of player progress, device and ad-view state that PlayerWatcher fills and
/// turns into JSON for upload.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
	public int level;

	public int gold;

	public int ap;

	public int continueLoginDay;

	public int maxContinueLoginDay;

	public string fbID;

	public int firstLoginVersion;

	public int version;

	public string deviceID;

	public string platform;

	public string country;

	public int story;

	public int playTime;

	public int isAdvertise;

	public int purchaseCount;
}
