using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using System;
using LitJson;



public class NativeManager : Singleton<NativeManager> {

	private int autoLogin;
	public bool isInited;
	public string countryCode =string.Empty;

	private string[] achivementIds = new string[]{"YOUR_ACHIEVEMENT_ID_0","YOUR_ACHIEVEMENT_ID_1","YOUR_ACHIEVEMENT_ID_2","YOUR_ACHIEVEMENT_ID_3","YOUR_ACHIEVEMENT_ID_4"};

	private GameObject receiveObj;
	private int saveNum;
	private GameObject messageReceiver;

	public NativeManager() {
	}

	public void Init()
	{
		setBilling ();
		GooglePlayConnection.ActionPlayerConnected +=new Action(PlayerConnected);
		GooglePlayConnection.ActionPlayerDisconnected +=new Action(PlayerDisConnected);

		autoLogin = PlayerPrefs.GetInt ("autoLogin");
		if (autoLogin ==1)
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
		



		getCountryCode ();




	}

	private void getCountryCode()
	{
		#if UNITY_ANDROID
		if (Application.platform == RuntimePlatform.Android) {
			using (var locale = new AndroidJavaClass("java.util.Locale")) {
				using (var localeObject = locale.CallStatic<AndroidJavaObject>("getDefault")) {
					countryCode = localeObject.Call<string>("getCountry").ToLower();
				}
			}
		}
		#endif

	}

	private void PlayerConnected()
	{
		autoLogin = 1;
		PlayerPrefs.SetInt ("autoLogin", autoLogin);
		sendStar (Vars.starCount);
		sendScore (Vars.multiPoint);
		sendClassicScore (Vars.classicBest);

		int isLoad = PlayerPrefs.GetInt ("loadGame");
		if (isLoad < 1) {
			PlayerPrefs.SetInt ("loadGame",1);
			gameLoad ();
		}
	}

	private void PlayerDisConnected()
	{
		autoLogin = 0;
		PlayerPrefs.SetInt ("autoLogin", autoLogin);
	}

	private void setBilling()
	{
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		//Event that comes on product purchase finish
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;

		//Event that comes when product was consumed
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

		AndroidInAppPurchaseManager.Client.Connect ();
	}

	private void OnBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.IsSuccess) {
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			
		} else {
		}
	}

	private void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if(result.IsSuccess) {
			isInited = true;

			foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {

				if (p.SKU.Contains("package_2"))			Vars.iapCost [7] = p.LocalizedPrice;
				else if (p.SKU.Contains("package_1")) 		Vars.iapCost [6] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_15000"))		Vars.iapCost [5] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_6250")) 		Vars.iapCost [4] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_3600")) 		Vars.iapCost [3] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_1150")) 		Vars.iapCost [2] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_550")) 		Vars.iapCost [1] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_300")) 		Vars.iapCost[0] = p.LocalizedPrice;
				else if (p.SKU.Contains("gold_double")) 	Vars.iapCost [8] = p.LocalizedPrice;

			}
			
		} else {
		}
	}

	private void OnProductPurchased(BillingResult result) {

		if(result.IsSuccess) {
			if (result.Purchase.OrderId.Contains("GPA.")) {
				consume (result.Purchase.SKU);
			}
			else puchaseFailed ();
		} else if (result.response == 7) {
			consume (result.Purchase.SKU);
		}else if (result.response == -1005) {
			puchaseCancel ();
		}else {
			puchaseFailed ();
		}
	}


	
	
	//Event that comes when product was consumed
	private void OnProductConsumed(BillingResult result) {
		if(result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);
		} else {
		}
	}

	private void OnProcessingConsumeProduct(GooglePurchaseTemplate Purchase) {
		
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("PURCHASE", Purchase.SKU, "1",1);
		puchaseComplete ();
		
	}

	private void puchaseCancel()
	{
		receiveObj.SendMessage ("puchaseCancel");
	}
	private void puchaseFailed()
	{
		receiveObj.SendMessage ("puchaseFailed");
	}

	private void puchaseComplete()
	{
		gameSave ();
		receiveObj.SendMessage("puchaseComplete");
	}


	public void Puchase(int idx,GameObject receiver)
	{
		receiveObj = receiver;
		string sku = string.Empty;
		switch (idx) {
		case 1:
			sku = "gold_300";
			break;
		case 2:
			sku = "gold_550";
			break;
		case 3:
			sku = "gold_1150";
			break;
		case 4:
			sku = "gold_3600";
			break;
		case 5:
			sku = "gold_6250";
			break;
		case 6:
			sku = "gold_15000";
			break;
		case 7:
			sku = "package_1";
			break;
		case 8:
			sku = "package_2";
			break;
		case 9:
			sku = "gold_double";
			break;
		
		}
		AndroidInAppPurchaseManager.Client.Purchase (sku);
	}

	public void consume(string SKU)
	{
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}

	private bool isConnected()
	{
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			return true;
		}
		return false;
	}
	


	public void openLeaderBoard() {
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI ();
		} else {
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	public void sendStar(int starCount)
	{
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID_STAR",starCount,string.Empty);
		}
	}

	public void sendScore(int point)
	{
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID_MULTI",point,string.Empty);
		}
	}

	public void sendClassicScore(int score)
	{
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID_CLASSIC",score,string.Empty);
		}
	}


	public void openAchivement()
	{
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI ();
		} else {
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	public void achivementComplete(int idx)
	{
		if (isConnected ()) {
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById (achivementIds [idx]);		
		}
	}




	public void gameSave()
	{
		if (isConnected ()) {
			StartCoroutine	(MakeScreenshotAndSaveGameData ());
		}
	}
	Texture2D Screenshot;
	IEnumerator MakeScreenshotAndSaveGameData() {
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		yield return new WaitForEndOfFrame();
		int width = 2;
		var height = 2;
		Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();

		long TotalPlayedTime = 1;
		string currentSaveName = "SAVE_GAME";
		string description = "SAVE_GAME";

		string saveData = getSaveData ();

		SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(currentSaveName, description, Screenshot, saveData, TotalPlayedTime);
	}
	

	private void ActionGameSaveResult(GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Destroy(Screenshot);
		
		if(result.IsSucceeded) {
		} 
	}

	private string getSaveData()
	{
		string json = "{";
		json += "\"snd\":\"" + Vars.snd + "\",";
		json += "\"colorNum\":\"" + Vars.colorNum + "\",";
		int day = PlayerPrefs.GetInt ("day");
		json += "\"day\":\"" + day + "\",";
		json += "\"coin\":\"" + Vars.coin + "\",";
		json += "\"addBall\":\"" + Vars.addBall + "\",";
		json += "\"powerUp\":\"" + Vars.powerUp + "\",";
		json += "\"hpDown\":\"" + Vars.hpDown + "\",";
		json += "\"undo\":\"" + Vars.undo + "\",";
		json += "\"oneShotBest\":\"" + Vars.oneShotBest + "\",";
		json += "\"classicBest\":\"" + Vars.classicBest + "\",";
		json += "\"multiPoint\":\"" + Vars.multiPoint + "\",";
		int firstUndo = PlayerPrefs.GetInt ("firstUndo");
		json += "\"firstUndo\":\"" + firstUndo + "\",";
		var star = PlayerPrefs.GetString("star");
		json += "\"star\":\"" + star + "\"";
		
		json = json + "}";
		
		return json;
	}
	
	public void gameLoad()
	{
		if (isConnected ()) {
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
			SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
		}
	}
	
	
	private void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
		
		if (res.IsSucceeded) {
			if(SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0) {
				
				GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
				
				GP_SnapshotMeta current_saved_game_meta = SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves[0];
				
				SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName (current_saved_game_meta.Title);
				
			}
		} 
	}

	string loadData = string.Empty;
	private void ActionGameSaveLoaded(GP_SpanshotLoadResult res) {
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		
		if(res.IsSucceeded) {
			loadData = res.Snapshot.stringData;
			setLoadData();
		}  
		
	}

	private void setLoadData()
	{
		JsonData loadJson = JsonMapper.ToObject (loadData);

		Vars.snd = int.Parse (loadJson ["snd"].ToString ());
		PlayerPrefs.SetInt ("snd", Vars.snd);

		Vars.colorNum = int.Parse (loadJson ["colorNum"].ToString ());
		PlayerPrefs.SetInt ("colorNum", Vars.colorNum);

		Vars.coin = int.Parse (loadJson ["coin"].ToString ());
		PlayerPrefs.SetInt ("coin", Vars.coin);

		Vars.addBall = int.Parse (loadJson ["addBall"].ToString ());
		PlayerPrefs.SetInt ("addBall", Vars.addBall);

		Vars.powerUp = int.Parse (loadJson ["powerUp"].ToString ());
		PlayerPrefs.SetInt ("powerUp", Vars.powerUp);

		Vars.hpDown = int.Parse (loadJson ["hpDown"].ToString ());
		PlayerPrefs.SetInt ("hpDown", Vars.hpDown);

		Vars.undo = int.Parse (loadJson ["undo"].ToString ());
		PlayerPrefs.SetInt ("undo", Vars.undo);

		Vars.oneShotBest = int.Parse (loadJson ["oneShotBest"].ToString ());
		PlayerPrefs.SetInt ("oneShotBest", Vars.oneShotBest);

		Vars.classicBest = int.Parse (loadJson ["classicBest"].ToString ());
		PlayerPrefs.SetInt ("classicBest", Vars.classicBest);

		Vars.multiPoint = int.Parse (loadJson ["multiPoint"].ToString ());
		PlayerPrefs.SetInt ("multiPoint", Vars.multiPoint);

		int day = int.Parse (loadJson ["day"].ToString ());
		PlayerPrefs.SetInt ("day", day);

		int firstUndo = int.Parse (loadJson ["firstUndo"].ToString ());
		PlayerPrefs.SetInt ("firstUndo", firstUndo);

		string star = loadJson ["star"].ToString ();
		PlayerPrefs.SetString ("star", star);

		LoadVars.Instance.Init ();
		UnityEngine.SceneManagement.SceneManager.LoadScene("TITLE");
	}



	




}
