/*
 * Holds the server and Firebase addresses, scene names and local save path as static strings that
 * the rest of the game reads.
 */
using UnityEngine;

public static class all_config {

	/************* Server Path and Local FireBase Path Management **************/
	public static string server_path = "http://game-server.example/";
	public static string firebase_path = "https://YOUR-FIREBASE-PROJECT.firebaseio.com/";

	//Global gameplayers
	public static string global_gameplay = firebase_path + "gameplay/";
	public static string global_gameplay_event {
		get { return global_gameplay + "events.json"; }
	}
	/// <summary>
	/// Static fields initialize in textual order, so server_version must stay above the fields that
	/// concatenate it; otherwise they would see null and drop it.
	/// </summary>
	public static string server_version = "v010/";

	/// <summary>
	/// These fields are built once, when the class is first used, so changing server_path later
	/// does not update them. The get-only properties, by contrast, rebuild their strings on every
	/// read.
	/// </summary>
	public static string server_GameStage_upload_package = server_path + server_version + "stages/package.php";
	public static string server_GameStage_upload = server_path + server_version + "stages/";
	public static string server_GameStage = server_path + server_version + "stages/bin_android/";
	public static string server_GameStageVersion = server_path + server_version + "stages/version/";
	public static string server_GameStage_upload_ss = server_GameStage_upload + "screenshot.php";
	public static string capture_username = "capture";
	public static string player_char_upload = server_path+"source_code/cloudinary/samples/basic/PlayerCharacter.php";

	//Firebase
	public static string server_events {
		get { return firebase_path + "events.json"; }
	}

	//Firebase
	public static string server_user_savepath {
		// GameID.ID() is called on each access, so the path reflects whatever it returns at that
		// moment.
		get { return firebase_path + "gameplayers/" + GameID.ID() + "/savegame/fullgame.json"; }
	}

	//Firebase
	public static string server_user_shortdesc {
		get { return firebase_path + "gameplayers_shortdesc/" + GameID.ID() + "/desc.json"; }
	}
	/***************************************************************************/

	/************ Local Files Management ************/
	#region Scene
	public static string SceneSelectStageName = "SceneStageSelection";
	public static string SceneSelectPlanetName = "ScenePlanetSelect";
	#endregion

	public static string localSavePath = Application.persistentDataPath + "/gameplayer.dat";

	/************************************************/
}
