/// <summary>
/// A serializable holder for one user ID, empty by default.
/// </summary>
[System.Serializable]
public class GameIDData
{
	public string UserID = "";
}
