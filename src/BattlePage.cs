using System;

/// <summary>
/// The battle screen: loads Scene_Battle and plays the stages from GameData.RequestStartStage on.
/// </summary>
public class BattlePage : App.Page
{
	public BattlePage(App app) : base(app)
	{
		throw new NotImplementedException();
	}

	public override void OnApplicationWakeUp()
	{
		throw new NotImplementedException();
	}

	public override void OnApplicationFocusOut()
	{
		throw new NotImplementedException();
	}
}
