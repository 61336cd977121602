using System;

/// <summary>
/// The showdown screen: Scene_Battle in showdown mode, playing the stage block that starts at
/// GameData.RequestStartShowdownStage.
/// </summary>
public class ShowdownPage : App.Page
{
	public ShowdownPage(App app) : base(app)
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
