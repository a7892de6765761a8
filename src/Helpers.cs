using LYSDK;
using UnityEngine;

/// <summary>
/// Device facts and the calls to the LY channel's SDK, which answers GameController.
/// </summary>
public static class Helpers {

	public static string GetManufacturer(){
		return SystemInfo.deviceModel.Split(' ')[0];
	}

	public static void InitLYSDK(){
		LYSdk.Init("GameController");
	}

	public static void ExitLYSDK(){
		LYSdk.Exit("GameController");
	}

	public static void PayLYSDK(){
		LYSdk.Pay("GameController");
	}
}
