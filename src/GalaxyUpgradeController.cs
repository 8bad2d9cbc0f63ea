/*
 * Runs the ship upgrade screen. It shows the selected ship kind's name, star ratings, lock state
 * and prices, and spends gems to raise the player and wingman levels or to unlock a ship. Levels,
 * unlock flags and the gem total are written through SaveInfoController, and the shown kind comes
 * from GameStatistics.playerKind. CheckCurrentPlayerUpgradeInfo is the central refresh: it runs on
 * enable, on each ScrollSnapRect.OnLerp event and after each unlock. Store purchases go out
 * through InAppPurchasing and come back through PurchaseCompletedHandler, which is attached in
 * OnEnable and detached in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SgkUI.ScrollSnap;
using EasyMobile;
using UnityEngine.Purchasing;

public class GalaxyUpgradeController : MonoBehaviour {
	[SerializeField] private GameObject shop;
	[SerializeField] private ProgressBarPro playerProgressBar, wingmanProgressBar;
	[SerializeField] private Text gemText, gemNumberToUpgradePlayerText, gemNumberToUpgradeWingManText;
	[SerializeField] private GameObject iconWarningUpgrade, iconWarningUpgradePlayer, iconWarningUpgradeWingMan;
	[SerializeField] private GameObject buyPlayer, upgradePlayer, upgradeWingMan;
	/// <summary>
	/// Both level fields run from 0 up to these values, and each progress bar shows its level
	/// divided by its max.
	/// </summary>
	[SerializeField] private int playerMaxLevel, wingmanMaxLevel;
	[SerializeField] private GameObject[] locksPlayer;
	[SerializeField] private Text gemToBuyPlayerText, moneyIAPToBuyPlayerText;
	[SerializeField] private Text nameOfPlayerOnUIText;

	/// <summary>
	/// Entry i is the cost of the step from level i to i+1, so the table needs at least
	/// playerMaxLevel entries. UpgradePlayerMax sums the entries from the current level to
	/// playerMaxLevel - 1.
	/// </summary>
	[SerializeField] private int[] gemNumberToUpgradePlayer;
	[SerializeField] private int[] gemNumberToUpgradeWingman;
	/// <summary>
	/// Like locksPlayer, these per-kind arrays are indexed directly by GameStatistics.playerKind.
	/// </summary>
	[SerializeField] private int[] gemToBuyPlayer;
	[SerializeField] private string[] nameOfPlayers;
	/// <summary>
	/// Ratings are in star units: 3.5 fills three stars fully and the fourth halfway.
	/// </summary>
	[SerializeField] private float[] playerMaxPowerIndexs;
	[SerializeField] private float[] playerHPIndexs;
	[SerializeField] private Image[] starPlayerMaxPowerIndexs;
	[SerializeField] private Image[] starPlayerHPIndexs;
	private int playerCurrentLevel;
	private int wingmanCurrentLevel;
	private int currentGemToBuyPlayer;
	private float currentIAPToBuyPlayer;
	/// <summary>
	/// Start fills these localized price strings, and CheckCurrentPlayerUpgradeInfo reads them with
	/// playerKind - 1, so kind 1 shows slot 0.
	/// </summary>
	private string[] productsPrice = new string[5];

	private float duration = 0.3f;
	/// <summary>
	/// Both star display methods share this scratch buffer, and its five slots limit how many star
	/// images get a fill value.
	/// </summary>
	float[] indexOfEachStar = new float[5];

	private void Start() {
		IAPProduct[] products = EM_Settings.InAppPurchasing.Products;
		// Products from index 5 on are read as the ship packages in kind order: product 5 fills
		// slot 0 and product 6 fills slot 1. The settings list must keep that order for prices to
		// match kinds.
		for(int i = 5; i< products.Length; i++) {
			ProductMetadata metadata = InAppPurchasing.GetProductLocalizedData(products[i].Name);
			productsPrice[i-5] = metadata.localizedPriceString;
		}
	}

	void OnEnable() {
		// OnDisable removes these subscriptions, so turning the panel off and on again does not
		// attach duplicate handlers.
		InAppPurchasing.PurchaseCompleted += PurchaseCompletedHandler;
		InAppPurchasing.PurchaseFailed += PurchaseFailedHandler;

		CheckCurrentPlayerUpgradeInfo();
		// The refresh runs once here and again on every scroll snap lerp, so the panel follows
		// whichever kind is currently selected.
		ScrollSnapRect.OnLerp += CheckCurrentPlayerUpgradeInfo;

		PersistentSingleton<GalaxyAndroidBackButton>.Instance.SetSceneState(SceneState.UPGRADE);
	}

	/// <summary>
	/// Starts the store purchase for the shown kind. Kinds outside 1..5 buy nothing but still play
	/// the click sound. The unlock itself happens later, in PurchaseCompletedHandler.
	/// </summary>
	public void ClickButtonBuy() {
		switch (PersistentSingleton<GameStatistics>.Instance.playerKind) {
			case 1:
				InAppPurchasing.Purchase("packageship099");
				FirebaseLogger.LogButtonClick("upgrade", "Buy_packageship099");
				break;
			case 2:
				InAppPurchasing.Purchase("packageship199");
				FirebaseLogger.LogButtonClick("upgrade", "Buy_packageship199");
				break;
			case 3:
				InAppPurchasing.Purchase("packageship399");
				FirebaseLogger.LogButtonClick("upgrade", "Buy_packageship399");
				break;
			case 4:
				InAppPurchasing.Purchase("packageship699");
				FirebaseLogger.LogButtonClick("upgrade", "Buy_packageship699");
				break;
			case 5:
				InAppPurchasing.Purchase("packageship1199");
				FirebaseLogger.LogButtonClick("upgrade", "Buy_packageship1199");
				break;
			default:
				break;
		}
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Button_Click);


	}

	private void PurchaseFailedHandler(IAPProduct product) {
		Debug.Log("The purchase of product " + product.Name + " has failed.");
	}

	/// <summary>
	/// Maps the bought product back to its ship kind, which may differ from the kind now shown, and
	/// logs a fixed price for analytics. Unknown product names are ignored.
	/// </summary>
	private void PurchaseCompletedHandler(IAPProduct product) {
		switch (product.Name) {
			case "packageship099":
				BuyPlayerByIAP(1); FirebaseLogger.LogIAP(product.Name, 0.99f, 0);
				break;
			case "packageship199":
				BuyPlayerByIAP(2); FirebaseLogger.LogIAP(product.Name, 1.99f, 0);
				break;
			case "packageship399":
				BuyPlayerByIAP(3); FirebaseLogger.LogIAP(product.Name, 3.99f, 0);
				break;
			case "packageship699":
				BuyPlayerByIAP(4); FirebaseLogger.LogIAP(product.Name, 6.99f, 0);
				break;
			case "packageship1199":
				BuyPlayerByIAP(5); FirebaseLogger.LogIAP(product.Name, 11.99f, 0);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Rebuilds the panel for the current kind in three steps: name and stars, then both levels
	/// from save data, then either the buy view when the kind is locked or the upgrade view when it
	/// is unlocked.
	/// </summary>
	private void CheckCurrentPlayerUpgradeInfo() {
		nameOfPlayerOnUIText.text = nameOfPlayers[PersistentSingleton<GameStatistics>.Instance.playerKind];
		DisplayMaxPowerIndex(playerMaxPowerIndexs[PersistentSingleton<GameStatistics>.Instance.playerKind]);
		DisplayHPIndex(playerHPIndexs[PersistentSingleton<GameStatistics>.Instance.playerKind]);

		// Levels are reloaded from save so the fields match the stored values before the upgrade
		// buttons use them as array indices.
		playerCurrentLevel = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("PlayerCurrentLevel");
		wingmanCurrentLevel = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("WingManCurrentLevel");

		UpdatePlayerLevel(playerCurrentLevel);
		UpdateWingManLevel(wingmanCurrentLevel);

		// A saved unlock value below zero marks the kind as locked. UnLockPlayer writes 1 to clear
		// it.
		if (PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("PlayerUnLock_" + PersistentSingleton<GameStatistics>.Instance.playerKind) < 0) {
			upgradePlayer.SetActive(false);
			upgradeWingMan.SetActive(false);
			buyPlayer.SetActive(true);
			locksPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind].SetActive(true);
			gemToBuyPlayerText.DOTextInt(currentGemToBuyPlayer, gemToBuyPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind], duration);

			moneyIAPToBuyPlayerText.text = productsPrice[PersistentSingleton<GameStatistics>.Instance.playerKind - 1];
			Debug.Log(PersistentSingleton<GameStatistics>.Instance.playerKind + ":" + productsPrice[PersistentSingleton<GameStatistics>.Instance.playerKind - 1]);

		}
		else {
			upgradePlayer.SetActive(true);
			upgradeWingMan.SetActive(true);
			buyPlayer.SetActive(false);
			locksPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind].SetActive(false);
			// Passing level - 1 as lastLevel lets the cost text move on from the previous step's
			// price. At level 0 the helper starts from zero instead.
			UpdateGemNumberToUpgradePlayerOnUI(playerCurrentLevel - 1, playerCurrentLevel);
			UpdateGemNumberToUpgradeWingManrOnUI(wingmanCurrentLevel - 1, wingmanCurrentLevel);
		}
	}

	/// <summary>
	/// Splits a rating into per-star fills clamped to 0..1. For example, 2.3 gives 1, 1, about 0.3,
	/// 0, 0.
	/// </summary>
	private void DisplayMaxPowerIndex(float index) {
		for (int i = 0; i < indexOfEachStar.Length; i++) {
			if (index - i >= 1) {
				indexOfEachStar[i] = 1;
			}
			else if (index - i>0) {
				indexOfEachStar[i] = index - i;
			}
			else {
				indexOfEachStar[i] = 0;
			}
		}

		for (int i = 0; i < starPlayerMaxPowerIndexs.Length; i++) {
			starPlayerMaxPowerIndexs[i].fillAmount = indexOfEachStar[i];
		}
	}

	/// <summary>
	/// Uses the same split as DisplayMaxPowerIndex for the HP star images and overwrites the shared
	/// buffer.
	/// </summary>
	private void DisplayHPIndex(float index) {
		for (int i = 0; i < indexOfEachStar.Length; i++) {
			if (index - i >= 1) {
				indexOfEachStar[i] = 1;
			}
			else if (index - i>0) {
				indexOfEachStar[i] = index - i;
			}
			else {
				indexOfEachStar[i] = 0;
			}
		}

		for (int i = 0; i < starPlayerHPIndexs.Length; i++) {
			starPlayerHPIndexs[i].fillAmount = indexOfEachStar[i];
		}
	}


	/// <summary>
	/// Spends the cost at the current level index and raises the level by one. At max it only
	/// clears the player warning icon, and when gems are short it switches to the shop.
	/// </summary>
	public void UpgradePlayerLevel() {
		FirebaseLogger.LogButtonClick("upgrade", "UpgradePlayer");
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Button_Click);
		if (playerCurrentLevel >= playerMaxLevel) {
			if (iconWarningUpgradePlayer.activeInHierarchy) {
				iconWarningUpgradePlayer.SetActive(false);
			}
			return;
		}
		if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() < gemNumberToUpgradePlayer[playerCurrentLevel]) {
			NotEnoughMoney();
			return;
		}

		PersistentSingleton<GameStatistics>.Instance.PlusTotalGem(-gemNumberToUpgradePlayer[playerCurrentLevel]);
		UpdatePlayerLevel(playerCurrentLevel + 1);

		// After UpdatePlayerLevel the field already holds the new level, so level - 1 is the step
		// just paid for. For example, with 100 gems and a cost of 30 at level 2, the level becomes
		// 3, the total becomes 70, and the gem text runs from 70 + 30 = 100 to 70.
		UpdateGemNumberToUpgradePlayerOnUI(playerCurrentLevel - 1, playerCurrentLevel);
		UpdateGemOnUI(PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + gemNumberToUpgradePlayer[playerCurrentLevel - 1], PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
		CheckPosibleUpgrade();

		FirebaseLogger.LogCoinChange("gem", -gemNumberToUpgradePlayer[playerCurrentLevel - 1], PersistentSingleton<GameStatistics>.Instance.GetTotalGem(), "COIN_CHANGE_TYPE_UPGRADE_PLAYER");
		FirebaseLogger.LogUpgrade("player", "dame", playerCurrentLevel, PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("HighestLevel"));
	}

	/// <summary>
	/// Adds up the remaining step costs and buys all of them at once, or none if the total is
	/// short. For example, level 2 with a max of 5 adds the costs at indices 2, 3 and 4.
	/// </summary>
	public void UpgradePlayerMax() {
		FirebaseLogger.LogButtonClick("upgrade", "UpgradePlayerToMax");
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Button_Click);
		int gemRequired = 0;
		// The sum is built before the max check. At max the loop body never runs and the check
		// below returns.
		for (int i = playerCurrentLevel; i < playerMaxLevel; i++) {
			gemRequired += gemNumberToUpgradePlayer[i];
		}
		if (playerCurrentLevel >= playerMaxLevel) {
			if (iconWarningUpgradePlayer.activeInHierarchy) {
				iconWarningUpgradePlayer.SetActive(false);
			}
			return;
		}
		if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() < gemRequired) {
			NotEnoughMoney();
			return;
		}

		PersistentSingleton<GameStatistics>.Instance.PlusTotalGem(-gemRequired);
		UpdatePlayerLevel(playerMaxLevel);

		// The level is now at max, so this call shows Done.
		UpdateGemNumberToUpgradePlayerOnUI(playerCurrentLevel - 1, playerCurrentLevel);
		UpdateGemOnUI(PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + gemRequired, PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
		CheckPosibleUpgrade();

		FirebaseLogger.LogCoinChange("gem", -gemRequired, PersistentSingleton<GameStatistics>.Instance.GetTotalGem(), "COIN_CHANGE_TYPE_UPGRADE_PLAYER_TO_MAX");
		FirebaseLogger.LogUpgrade("player", "dame", playerCurrentLevel, PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("HighestLevel"));
	}

	/// <summary>
	/// Sets the field, shows level / max on the bar (3 of 10 gives 0.3) and saves the level at
	/// once. The parameter shadows the field, so the field is reached through this.
	/// </summary>
	private void UpdatePlayerLevel(int playerCurrentLevel) {
		this.playerCurrentLevel = playerCurrentLevel;
		playerProgressBar.Value = (float)this.playerCurrentLevel / playerMaxLevel;
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("PlayerCurrentLevel", this.playerCurrentLevel);
	}

	/// <summary>
	/// Works like UpgradePlayerLevel, but uses the wingman cost table, max level and warning icon.
	/// </summary>
	public void UpgradeWingManLevel() {
		FirebaseLogger.LogButtonClick("upgrade", "UpgradeWingMan");
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Button_Click);
		if (wingmanCurrentLevel >= wingmanMaxLevel) {
			if (iconWarningUpgradeWingMan.activeInHierarchy) {
				iconWarningUpgradeWingMan.SetActive(false);
			}
			return;
		}
		if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() < gemNumberToUpgradeWingman[wingmanCurrentLevel]) {
			NotEnoughMoney();
			return;
		}
		PersistentSingleton<GameStatistics>.Instance.PlusTotalGem(-gemNumberToUpgradeWingman[wingmanCurrentLevel]);
		UpdateWingManLevel(wingmanCurrentLevel + 1);

		UpdateGemNumberToUpgradeWingManrOnUI(wingmanCurrentLevel - 1, wingmanCurrentLevel);
		UpdateGemOnUI(PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + gemNumberToUpgradeWingman[wingmanCurrentLevel - 1], PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
		CheckPosibleUpgrade();

		FirebaseLogger.LogCoinChange("gem", -gemNumberToUpgradeWingman[wingmanCurrentLevel - 1], PersistentSingleton<GameStatistics>.Instance.GetTotalGem(), "COIN_CHANGE_TYPE_UPGRADE_WINGMAN");
		FirebaseLogger.LogUpgrade("wingman", "dame", wingmanCurrentLevel, PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("HighestLevel"));
	}

	private void UpdateWingManLevel(int currentLevel) {
		wingmanCurrentLevel = currentLevel;
		wingmanProgressBar.Value = (float)wingmanCurrentLevel / wingmanMaxLevel;
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("WingManCurrentLevel", wingmanCurrentLevel);
	}

	/// <summary>
	/// Works like UpgradePlayerMax, but uses the wingman table and max level.
	/// </summary>
	public void UpgradeWingManMax() {
		FirebaseLogger.LogButtonClick("upgrade", "UpgradeWingManToMax");
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Button_Click);
		int gemRequired = 0;
		for (int i = wingmanCurrentLevel; i < wingmanMaxLevel; i++) {
			gemRequired += gemNumberToUpgradeWingman[i];
		}
		if (wingmanCurrentLevel >= wingmanMaxLevel) {
			if (iconWarningUpgradeWingMan.activeInHierarchy) {
				iconWarningUpgradeWingMan.SetActive(false);
			}
			return;
		}
		if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() < gemRequired) {
			NotEnoughMoney();
			return;
		}
		PersistentSingleton<GameStatistics>.Instance.PlusTotalGem(-gemRequired);
		UpdateWingManLevel(wingmanMaxLevel);

		UpdateGemNumberToUpgradeWingManrOnUI(wingmanCurrentLevel - 1, wingmanCurrentLevel);
		UpdateGemOnUI(PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + gemRequired, PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
		CheckPosibleUpgrade();

		FirebaseLogger.LogCoinChange("gem", -gemRequired, PersistentSingleton<GameStatistics>.Instance.GetTotalGem(), "COIN_CHANGE_TYPE_UPGRADE_WINGMAN_TO_MAX");
		FirebaseLogger.LogUpgrade("wingman", "dame", wingmanCurrentLevel, PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("HighestLevel"));
	}

	/// <summary>
	/// Shows the price of the next step. Level 0 has no previous index, so the count starts from 0.
	/// At max there is no next price, so Done is shown.
	/// </summary>
	private void UpdateGemNumberToUpgradePlayerOnUI(int lastLevel, int currentLevel) {
		if (currentLevel == 0) {
			gemNumberToUpgradePlayerText.DOTextInt(0, gemNumberToUpgradePlayer[currentLevel], duration);
			return;
		}
		if (currentLevel < playerMaxLevel) {
			gemNumberToUpgradePlayerText.DOTextInt(gemNumberToUpgradePlayer[lastLevel], gemNumberToUpgradePlayer[currentLevel], duration);
		}
		else {
			gemNumberToUpgradePlayerText.text = "Done";
		}
	}

	private void UpdateGemNumberToUpgradeWingManrOnUI(int lastLevel, int currentLevel) {
		if (currentLevel == 0) {
			gemNumberToUpgradeWingManText.DOTextInt(0, gemNumberToUpgradeWingman[currentLevel], duration);
			return;
		}
		if (currentLevel < wingmanMaxLevel) {
			gemNumberToUpgradeWingManText.DOTextInt(gemNumberToUpgradeWingman[lastLevel], gemNumberToUpgradeWingman[currentLevel], duration);
		}
		else {
			gemNumberToUpgradeWingManText.text = "Done";
		}
	}

	/// <summary>
	/// last is the total before the change, which callers recompute as the current total plus the
	/// amount spent. The new total is saved right away.
	/// </summary>
	private void UpdateGemOnUI(int last, int current) {
		gemText.DOTextInt(last, current, duration);
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("GALAXY_SHOOTER_COINS", PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
	}


	/// <summary>
	/// Sets the warning icons from the saved levels and the gem total. Each side's icon shows when
	/// its next step is affordable. The shared iconWarningUpgrade stays on if either side can be
	/// upgraded and turns off only when neither can.
	/// </summary>
	public void CheckPosibleUpgrade() {
		bool playerChange = false;
		if (PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("PlayerCurrentLevel") < playerMaxLevel) {
			if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() >= gemNumberToUpgradePlayer[PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("PlayerCurrentLevel")]) {
				iconWarningUpgrade.SetActive(true);
				iconWarningUpgradePlayer.SetActive(true);
				playerChange = true;
			}
			else if (iconWarningUpgradePlayer.activeInHierarchy) {
				iconWarningUpgradePlayer.SetActive(false);
			}
		}
		else if (iconWarningUpgradePlayer.activeInHierarchy) {
			iconWarningUpgradePlayer.SetActive(false);
		}
		if (PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("WingManCurrentLevel") < wingmanMaxLevel) {
			if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() >= gemNumberToUpgradeWingman[PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("WingManCurrentLevel")]) {
				iconWarningUpgrade.SetActive(true);
				iconWarningUpgradeWingMan.SetActive(true);
				playerChange = true;
			}
			else if (iconWarningUpgradeWingMan.activeInHierarchy) {
				iconWarningUpgradeWingMan.SetActive(false);
			}
		}
		else if (iconWarningUpgradeWingMan.activeInHierarchy) {
			iconWarningUpgradeWingMan.SetActive(false);
		}
		if (playerChange) {
			return;
		}
		iconWarningUpgrade.SetActive(false);
	}

	/// <summary>
	/// Turning this object off fires OnDisable, which detaches the purchase and scroll handlers
	/// before the shop opens.
	/// </summary>
	public void NotEnoughMoney() {
		this.gameObject.SetActive(false);
		shop.SetActive(true);
	}

	private void OnDisable() {
		ScrollSnapRect.OnLerp -= CheckCurrentPlayerUpgradeInfo;
		InAppPurchasing.PurchaseCompleted -= PurchaseCompletedHandler;
		InAppPurchasing.PurchaseFailed -= PurchaseFailedHandler;
	}

	/// <summary>
	/// Buys the shown kind for gems, saves the new total through UpdateGemOnUI, unlocks the kind,
	/// then refreshes so the buy view changes to the upgrade view.
	/// </summary>
	public void BuyPlayerByGem() {
		if (PersistentSingleton<GameStatistics>.Instance.GetTotalGem() < gemToBuyPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind]) {
			NotEnoughMoney();
			return;
		}

		PersistentSingleton<GameStatistics>.Instance.PlusTotalGem(-gemToBuyPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind]);
		UpdateGemOnUI(PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + gemToBuyPlayer[PersistentSingleton<GameStatistics>.Instance.playerKind], PersistentSingleton<GameStatistics>.Instance.GetTotalGem());
		UnLockPlayer();

		CheckCurrentPlayerUpgradeInfo();
	}

	/// <summary>
	/// Unlocks the shown kind directly; no payment step runs in this method.
	/// </summary>
	public void BuyPlayerByIAP() {
		UnLockPlayer();
		CheckCurrentPlayerUpgradeInfo();
	}

	/// <summary>
	/// Unlocks the given kind when a store purchase completes, then refreshes the panel.
	/// </summary>
	private void BuyPlayerByIAP(int playerKind) {
		UnLockPlayer(playerKind);
		CheckCurrentPlayerUpgradeInfo();
	}

	private void UnLockPlayer() {
		UnLockPlayer(PersistentSingleton<GameStatistics>.Instance.playerKind);
	}

	private void UnLockPlayer(int playerKind) {
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("PlayerUnLock_" + playerKind, 1);
	}
}
