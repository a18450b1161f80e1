/*
 * Debug menu for changing lives, diamonds, reached level, stickers and avatars, and for wiping the
 * account. Update calls SetLives, SetDiamonds and SetLevel every frame. SetDiamonds and SetLevel
 * only rewrite their labels when a cached value differs from the one last shown. Diamond changes
 * are sent to the game server as a command and also applied to PlayerStats. WipeSaveData attaches
 * RequestComplete before it sends the wipe command. RequestComplete then clears local account data
 * and opens the main menu.
 */
using UnityEngine;

public class CheatMenu : MenuScript
{
	public UILabel livesAmount;
	public UILabel diamondsAmount;
	public UILabel currentLevel;
	public UILabel avatarAmountLabel;
	private int avatarAmount;
	private int avatarID;
	public GameObject avatarVisual;

	/// <summary>
	/// Starts at -1 so that the first SetDiamonds call differs from any non-negative count and
	/// fills the label.
	/// </summary>
	private long diamonds = -1;
	private int level = -1;
	/// <summary>
	/// Starts at -1 because level is an array index of 0 or more, so the first SetLevel call always
	/// runs.
	/// </summary>
	private int levelDisplayed = -1;

	private CheatMenuState cheatMenuState;

	public UILabel accountInfo;

	// Use this for initialization
	void Start()
	{
		cheatMenuState = (CheatMenuState) menuState;
		// From here on, level is an index into LevelData.Asset.levelCodes.
		level = LevelData.CurrentLevelCode.Index;
		SetLives();
		SetDiamonds();
		SetLevel();
		accountInfo.text = com.rentalia.auth.AuthManager.Instance.getCurrentUserId();

	}

	private void Update()
	{
		SetLives();
		SetDiamonds();
		SetLevel();
	}

	public void DLC()
	{
		cheatMenuState.DLC();
	}

	#region Lives
	private void SetLives()
	{
		PlayerStats.SetLivesTimeLabel(livesAmount);
	}

	public void LivesUp()
	{
		PlayerStats.GainLife(1);
		SetLives();
	}

	public void LivesDown()
	{
		PlayerStats.LoseLife(null, false);
		SetLives();
	}
	#endregion

	#region Diamonds
	private void SetDiamonds()
	{
		// Update calls this every frame, so the text is reassigned only when the count changes.
		if (diamonds != PlayerStats.Diamonds)
		{			
			diamonds = PlayerStats.Diamonds;
			diamondsAmount.text = diamonds.ToString();
		}
	}

	public void DiamondsUp()
	{
		// The server command and the local PlayerStats change use the same delta, here 1, and
		// NowTime as the timestamp.
		com.rentalia.game.GameServerState.Instance.commandExecute(new com.rentalia.shared.command.GameAddDiamonds(1, com.rentalia.game.NewDay.NowTime()));
		PlayerStats.Diamonds++;
		SetDiamonds();
	}

	public void DiamondsUpMore()
	{
		com.rentalia.game.GameServerState.Instance.commandExecute(new com.rentalia.shared.command.GameAddDiamonds(100, com.rentalia.game.NewDay.NowTime()));
		PlayerStats.Diamonds += 100;
		SetDiamonds();
	}

	public void DiamondsDown()
	{
		com.rentalia.game.GameServerState.Instance.commandExecute(new com.rentalia.shared.command.GameAddDiamonds(-1, com.rentalia.game.NewDay.NowTime()));
		PlayerStats.Diamonds--;
		SetDiamonds();
	}

	public void DiamondsDownMore()
	{
		com.rentalia.game.GameServerState.Instance.commandExecute(new com.rentalia.shared.command.GameAddDiamonds(-100, com.rentalia.game.NewDay.NowTime()));
		PlayerStats.Diamonds -= 100;
		SetDiamonds();
	}
	#endregion

	#region Level
	public void SetLevel()
	{
		if (level != levelDisplayed)
		{
			levelDisplayed = level;
			LevelCode currentLevelCode = LevelData.Asset.levelCodes[level];
			currentLevel.text = currentLevelCode.BranchLabel("");
			// Showing a level also moves MaxLevel to it, so stepping the index changes saved
			// progress as well as the label.
			LevelData.MaxLevel = level;
		}
	}

	public void LevelUp()
	{
		LevelCode currentLevelCode = LevelData.Asset.levelCodes[level];
		int stars = LevelData.GetStars(currentLevelCode);
		// Keeps the existing stars but at least 1: at index 5 with 0 stars, level 5 is saved with
		// 1 star and level becomes 6; at the last index the clamp holds it there.
		LevelData.SetInfoForLevelCode(currentLevelCode, Mathf.Max(1, stars), 0, true);
		level = Mathf.Clamp(level + 1, 0, LevelData.Asset.levelCodes.Length - 1);
		SetLevel();
	}

	public void LevelUpMore()
	{
		// Ten clamped steps; once the last index is reached, the remaining passes re-mark that
		// same last level.
		for (int i = 0; i < 10; ++i)
		{
			LevelCode currentLevelCode = LevelData.Asset.levelCodes[level];
			int stars = LevelData.GetStars(currentLevelCode);
			LevelData.SetInfoForLevelCode(currentLevelCode, Mathf.Max(1, stars), 0, true);
			level = Mathf.Clamp(level + 1, 0, LevelData.Asset.levelCodes.Length - 1);
		}
		SetLevel();
	}

	public void LevelDown()
	{
		LevelCode currentLevelCode = LevelData.Asset.levelCodes[level];
		// Reset
		LevelData.SetInfoForLevelCode(currentLevelCode, 0, 0, true);
		// At index 0 the clamp keeps level at 0 after resetting the first level.
		level = Mathf.Clamp(level - 1, 0, LevelData.Asset.levelCodes.Length - 1);
		SetLevel();
	}

	public void LevelDownMore()
	{
		// Each pass resets the level it leaves to 0 stars; from index 3, the passes after reaching
		// 0 keep resetting level 0.
		for (int i = 0; i < 10; ++i)
		{
			LevelCode currentLevelCode = LevelData.Asset.levelCodes[level];
			// Reset
			LevelData.SetInfoForLevelCode(currentLevelCode, 0, 0, true);
			level = Mathf.Clamp(level - 1, 0, LevelData.Asset.levelCodes.Length - 1);
		}
		SetLevel();
	}
	#endregion

	#region Avatar
	public void AvatarUp()
	{
		avatarAmount++;
		avatarAmountLabel.text = avatarAmount.ToString();
	}
	
	public void AvatarDown()
	{
		// Floors the count at zero.
		if (avatarAmount > 0)
		{
			avatarAmount --;
		}
		avatarAmountLabel.text = avatarAmount.ToString();	
	}
	
	public void IncrementAvatarID()
	{
		avatarID++;
	}
	#endregion

	public void ClearTutorials()
	{
		TutorialData.ClearTutorialSave();
		Close();
	}


	public void WipeSaveData()
	{
		// The handler is attached before the command runs so its completion is seen;
		// processUnprocessedCommands then runs the queued command.
		com.rentalia.game.GameServerState.Instance.OnCommandExecuted += RequestComplete;
		com.rentalia.game.GameServerState.Instance.commandExecute(new com.rentalia.shared.command.GameWipeSaveData(com.rentalia.game.NewDay.NowTime()));
		com.rentalia.game.GameServerState.Instance.processUnprocessedCommands();
	}

	public void UnlockAllStickers()
	{
		AllStickerPages asp = SingletonScriptableObjectWithPath<AllData>.Instance.StickerPages;
		for (int i = 0; i < asp.stickerPages.Count; ++i)
		{
			StickerPage sp = asp.stickerPages[i];
			for (int j = 0; j < sp.stickers.Length; ++j)
			{
				Sticker.StickerData spsd = sp.stickers[j];

				// Stickers not yet owned are added; owned ones go through AddNewSticker instead.
				if (!PlayerStats.HasSticker(spsd.staticDataId))
				{
					PlayerStats.AddSticker(spsd.staticDataId);
				}
				else
				{
					PlayerStats.AddNewSticker(spsd.staticDataId);
				}
			}
		}


		// The new-sticker count on the map HUD is refreshed once, after every page is processed.
		UIManager.Instance.mapHUD.UpdateNewStickerCount();

		Close();
	}

	public void UnlockAllAvatars()
	{
		foreach (JammerData.JammerIndividualData jidd in JammerData.GetJammers())
		{
			JammerData.UnlockJammer(jidd.id_, false);
		}

		// Unlocks are applied per jammer, then synced and saved once after the loop.
		JammerData.SyncUnlocks();
		JammerData.jammerLevelData.save();

		UIManager.Instance.mapHUD.UpdateNewAvatarCount();
		PlayerStats.forceUpdateUnlocks();

		Close();
	}

	/// <summary>
	/// Receives every executed command; only the wipe command code proceeds, and it unsubscribes so
	/// the cleanup runs once per wipe.
	/// </summary>
	private void RequestComplete ( com.rentalia.shared.command.ServerCommand obj ) {
		// examine command being done
		if ( obj.commandType() == (int)com.rentalia.shared.command.GameWipeSaveData.commandCode ) {
			// remove this delegate
			com.rentalia.game.GameServerState.Instance.OnCommandExecuted -= RequestComplete;
			
			// clear the account data out
			if ( SecureStorage.hasProperties( "accountInfo" ) ) {
				SecureStorage.removeProperties( "accountInfo" );
			}
			// Local stats, stored account info, server account data and auth state are cleared
			// before returning to the main menu.
			PlayerStats.reset( false );
			com.rentalia.auth.AccountInfo.Delete();
			com.rentalia.game.GameServerState.Instance.ClearAccountData();

			// unlog the user with the auth manager
			com.rentalia.auth.AuthManager.Instance.clearState( true );
			
			StartTransOut("Scene:GameMainMenu");
		}
	}
	
	public override void Close()
	{
		// Returns to the map scene.
		StartTransOut("Scene:GameMap");
	}

	void OnGUI()
	{
		// Shows the product name, client version and Unity version in an immediate-mode box on
		// every GUI pass.
		GUILayout.BeginHorizontal("box");
		string appInfoText = Application.productName + " v" + ClientVersion.GetClientVersionString() + "\n";
		appInfoText += "Built With: Unity " + Application.unityVersion + "\n";
		GUILayout.Label(appInfoText);
		GUILayout.EndHorizontal();
	}
}
