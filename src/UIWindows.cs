/// <summary>
/// Windows with nothing of their own beyond UIDefaultWindow.
/// </summary>
public class UIAdsYesNo : UIDefaultWindow { }

public class UINoConnection : UIDefaultWindow { }

public class UIIAPWorld : UIDefaultWindow { }

public class UIRateGame : UIDefaultWindow { }

public class UIIAPBuyTop : UIDefaultWindow { }

public class UIIAPBuySuccess : UIDefaultWindow { }

public class UIIAPNoRestore : UIDefaultWindow { }

/// <summary>
/// The out-of-lives popup with the shop's buttons.
/// </summary>
public class UIAdsNoChoiceIAP : UIAdsNoChoice { }

/// <summary>
/// The levels shop, as a popup or from the menu.
/// </summary>
public class UIIAPLevels : UIDefaultWindow {

	public void ShowPopup(){
		Show();
	}

	public void ShowMenu(){
		Show();
	}

	public void HidePopup(){
		Hide();
	}
}

/// <summary>
/// A message window showing one localized text.
/// </summary>
public class UISimpleMsg : UIDefaultWindow {

	public void SetTextKey(string key){
		mainText.text = gameController.GetText(key);
	}
}
