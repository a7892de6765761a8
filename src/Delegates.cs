/// <summary>
/// Callbacks the windows, the ads manager and the shop hand on.
/// </summary>
public delegate void Callback();

public delegate void VideoCallback(string tag);

public delegate void ShowBackPauseEndCallback(string param);

public delegate void BuyFullVersionCallback();
