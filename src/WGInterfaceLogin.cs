using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using SimpleJSON;

public class WGInterfaceLogin : WGInterface 
{
	
	[SerializeField] private GameObject panelMain = null;
	[SerializeField] private GameObject panelAccountCreate = null;
	[SerializeField] private GameObject panelAccountRecover = null;
	
	[SerializeField] private UIImageButton buttonCreate = null;
	[SerializeField] private UIImageButton buttonRecover = null;
	[SerializeField] private UIImageButton buttonLogin = null;
	[SerializeField] private UIImageButton buttonExit = null;

	[SerializeField] private UIImageButton buttonRegister = null;
	[SerializeField] private UIImageButton buttonRegisterCancel = null;
	[SerializeField] private UIImageButton buttonRecoverSubmit = null;
	[SerializeField] private UIImageButton buttonRecoverCancel = null;

	[SerializeField] private UIButton buttonLogo = null;
	
	[SerializeField] private UIInput inputUsername = null;
	[SerializeField] private UIInput inputPassword = null;
	
	[SerializeField] private UIPopupList inputCSecretQ = null;
	[SerializeField] private UIInput inputCUsername = null;
	[SerializeField] private UIInput inputCPassword = null;
	[SerializeField] private UIInput inputCEmail = null;
	
	[SerializeField] private UIInput inputCPwConfirm = null;
	[SerializeField] private UIInput inputCSecretA = null;
	
	[SerializeField] private UIInput inputRUsername = null;
	[SerializeField] private UIInput inputREmail = null;
	[SerializeField] private UIInput inputRNewPw = null;
	[SerializeField] private UIInput inputRNewPwConfirm = null;
	[SerializeField] private UIInput inputRSecretA = null;
	
	[SerializeField] private UILabel recoverHint = null;
	
	void Start(){

		SceneConfirmAssets();
		manager.LoadPlayerLogin();
		
		inputUsername.value = manager.username;
		inputPassword.value = manager.password;
		
		UIEventListener.Get(buttonCreate.gameObject).onClick += ButtonCreateClicked;
		UIEventListener.Get(buttonRecover.gameObject).onClick += ButtonRecoverClicked;
		UIEventListener.Get(buttonLogin.gameObject).onClick += ButtonLoginClicked;
		UIEventListener.Get(buttonExit.gameObject).onClick += ButtonExitClicked;

		UIEventListener.Get(buttonRegister.gameObject).onClick += ButtonRegisterClicked;
		UIEventListener.Get(buttonRegisterCancel.gameObject).onClick += ButtonRegisterCancelClicked;
		UIEventListener.Get(buttonRecoverCancel.gameObject).onClick += ButtonRecoverCancelClicked;
		UIEventListener.Get(buttonRecoverSubmit.gameObject).onClick += ButtonRecoverSubmitClicked;
		UIEventListener.Get(buttonLogo.gameObject).onClick += delegate { ButtonLogoClicked(); };
	}
	
	void Update(){

	}
	
	void SceneConfirmAssets(){

		if(buttonCreate == null){ buttonCreate = GameObject.Find("Button_Create").GetComponent<UIImageButton>(); }
		if(buttonLogin == null){ buttonLogin = GameObject.Find("Button_Login").GetComponent<UIImageButton>(); }
		if(buttonRecover == null){ buttonRecover = GameObject.Find("Button_Recover").GetComponent<UIImageButton>(); }
		if(buttonExit == null){ buttonExit = GameObject.Find("Button_Exit").GetComponent<UIImageButton>(); }
		
		if(inputUsername == null){ inputUsername = GameObject.Find("Input_User").GetComponent<UIInput>(); }
		if(inputPassword == null){ inputPassword = GameObject.Find("Input_Pass").GetComponent<UIInput>(); }

	}

	void ButtonCreateClicked(GameObject go){
		
		NGUITools.SetActive(panelMain,false);
		NGUITools.SetActive(panelAccountRecover,false);
		NGUITools.SetActive(panelAccountCreate,true);

		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:CreateAccountClicked"); GA_Queue.ForceSubmit();
		#endif
	}

	void ButtonRecoverClicked(GameObject go){
		
		NGUITools.SetActive(panelMain,false);
		NGUITools.SetActive(panelAccountRecover,true);
		NGUITools.SetActive(panelAccountCreate,false);

		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:RecoverAccountClicked"); GA_Queue.ForceSubmit();
		#endif
	}
	
	void ButtonLoginClicked(GameObject go){
		
		buttonLogin.collider.enabled = false;
		
		if(inputUsername.text.Length <= 0){
			
			Debug.Log("ERR_INVALID_USER");
			WGGuiPopupWarning.Create("Username field is empty. Please try again.");
			buttonLogin.collider.enabled = true;
			return;
		}
		
		if(inputPassword.text.Length <= 0){
			
			Debug.Log("ERR_INVALID_PW");
			WGGuiPopupWarning.Create("Password field is empty. Please try again.");
			buttonLogin.collider.enabled = true;
			return;
		}

		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:LoginAccountClicked"); GA_Queue.ForceSubmit();
		#endif

		LoginAccount();
	}
	
	void ButtonExitClicked(GameObject go){

		WGGuiPopupWarning.Create(true, "Are you sure you want to exit the game?", "ButtonExitNoClicked", "ButtonExitYesClicked");

		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:ExitGamePromptClicked"); GA_Queue.ForceSubmit();
		#endif
	}

	void ButtonExitNoClicked(){

		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:ExitGameNoClicked"); GA_Queue.ForceSubmit();
		#endif

	}

	void ButtonExitYesClicked(){
		
		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:ExitGameYesClicked"); GA_Queue.ForceSubmit();
		#endif

		manager.QuitApplication();
	}

	void ButtonRegisterClicked(GameObject go){
		
		if(inputCUsername.value.Length>20 || inputCUsername.value.Length < 6){
			
			Debug.Log("ERR_USERNAME_LENGTH");

			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_USERNAME_LENGTH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Username must be alphanumeric characters with with at least 6 characters but no more than 20.");
			return; 
		}
		
		if(EmailValid(inputCEmail.value) == false){

			Debug.Log("ERR_INVALID_EMAIL");
			
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_INVALID_EMAIL"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("You have entered an invalid email, please try again.");
			return;

		}

		if(inputCPassword.value.Length>20 || inputCPassword.value.Length<6){
			
			Debug.Log("ERR_PASSWORD_LENGTH");
			
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_PASSWORD_LENGTH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Password must be at least 6 characters in length and no more than 20.");
			return;

		}

		if(inputCPassword.text != inputCPwConfirm.text){

			Debug.Log("ERR_PW_CONFIRM_MATCH");
			
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_PW_CONFIRM_MATCH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Password field and password confirmation do not match, please try again.");
			return;

		}

		int secretId = WGLib.SecretQuestionToId(inputCSecretQ.value);
		
		if(secretId == 0){
			
			Debug.Log("ERR_SECRETQ_INVALID");
			
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_SECRETQ_INVALID"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Please choose a secret question.");
			return;

		}

		if(inputCSecretA.value.Length>20 || inputCSecretA.value.Length<=0){
			
			Debug.Log("ERR_SECRETA_LENGTH");

			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_SECRETA_LENGTH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Please input a secret answer, answers cannot have a length longer than 20.");
			return;

		}

		Hashtable dreq = new Hashtable();
		dreq.Add("user",		inputCUsername.text);
		dreq.Add("pw",			inputCPassword.text);
		dreq.Add("email",		inputCEmail.text);
		dreq.Add("secretq", 	secretId.ToString());
		dreq.Add("secreta",		inputCSecretA.text);
		dreq.Add("device",		Application.platform.ToString());
		dreq.Add("lang",		"ENG");
		
		manager.trans.CallTransaction(TransactType.CreateAccount,dreq,string.Empty);
	}
	void ButtonRecoverSubmitClicked(GameObject go){

		if(inputRNewPw.value.Length>20 || inputRNewPwConfirm.value.Length<6){
			
			Debug.Log("ERR_PASSWORD_LENGTH");

			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_PASSWORD_LENGTH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Password must be at least 6 characters in length and no more than 20.");
			return;

		}

		if(inputRNewPw.text != inputRNewPwConfirm.text){
			
			Debug.Log("ERR_PW_CONFIRM_MATCH");

			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_PW_CONFIRM_MATCH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Password field and password confirmation do not match, please try again.");
			return;

		}

		if(EmailValid(inputREmail.value) == false){
			
			Debug.Log("ERR_INVALID_EMAIL");
			
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_INVALID_EMAIL"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("You have entered an invalid email, please try again.");
			return;		
			
		}


		if(inputRSecretA.value.Length>20 || inputRSecretA.value.Length<=0){
			
			Debug.Log("ERR_SECRETA_LENGTH");

			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_SECRETA_LENGTH"); GA_Queue.ForceSubmit();
			#endif

			WGGuiPopupWarning.Create("Please input a secret answer, answers cannot have a length longer than 20.");
			return;

		}

		Hashtable dreq = new Hashtable();
		dreq.Add("user",		inputRUsername.text);
		dreq.Add("email",		inputREmail.text);
		dreq.Add("secreta", 	inputRSecretA.text);
		dreq.Add("newpw",		WGLib.md5(inputRNewPw.text));

		manager.trans.CallTransaction(TransactType.Recover,dreq,string.Empty);

	}

	public void ButtonLogoClicked(){
		
		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
		GA.API.Design.NewEvent("SceneLogin:EnigmaLogoClicked"); GA_Queue.ForceSubmit();
		#endif

		Application.OpenURL("http://www.studio.example");
	}

	void ButtonRegisterCancelClicked(GameObject go){
		ReturnToFront();
	}

	void ButtonRecoverCancelClicked(GameObject go){
		ReturnToFront();
	}

	void ReturnToFront(){
		
		NGUITools.SetActive(panelMain,true);
		NGUITools.SetActive(panelAccountRecover,false);
		NGUITools.SetActive(panelAccountCreate,false);
	}
	
	public void SyncRequestNoClicked(){
		
		Hashtable dreq = new Hashtable();
		dreq.Add("sync","no");
		dreq.Add("ssid",manager.ssid);
		
		manager.trans.CallTransaction(TransactType.SyncFile,dreq,string.Empty);

	}

	public void SyncRequestYesClicked(){
		
		if(manager.hasOldSave){
			
			ReadSaveFile();

		}
	}
	
	public void LoginAccount(){
		
		Hashtable dreq = new Hashtable();
		dreq.Add("user",inputUsername.text);
		dreq.Add("pwhash",WGLib.md5(inputPassword.text));
		manager.trans.CallTransaction(TransactType.Login,dreq,string.Empty);
	}

	void LoadIntoMap(){
		
		Hashtable dreq = new Hashtable();
		dreq.Add("ssid",manager.ssid);
				
		loading = WGGuiLoading.Create(8,"GetAllGameDataOnlineFinished","Interface",true,true);
		GetAllGameDataOnline();
	}
	
	void GetAllGameDataOnline(){
		
		Hashtable dreq = new Hashtable();
		dreq.Add("ssid",manager.ssid);

		manager.trans.CallTransaction(TransactType.GetChampions,dreq,string.Empty);
		manager.trans.CallTransaction(TransactType.GetMonsters,dreq,string.Empty);
		manager.trans.CallTransaction(TransactType.GetQuests,dreq,string.Empty);

	}
	
	public void ReadSaveFile(){
		
		string hash = "W2";
		JSONClass jsavedata = new JSONClass();
		
		for(int i=0; i<500; i++){
			jsavedata["champs"][i].AsBool = manager.savedInfo.ownedChampions[i];
			hash += manager.savedInfo.ownedChampions[i].ToString().ToLower();
		}
		
		for(int i=0; i<4; i++){
			jsavedata["team"][i].AsInt = manager.savedInfo.teamData[i];
			hash += manager.savedInfo.teamData[i].ToString();
		}
		
		for(int i=0; i<50; i++){
			jsavedata["quests"]["active"][i].AsBool = manager.savedInfo.questActive[i];
			jsavedata["quests"]["complete"][i].AsBool = manager.savedInfo.questData[i];
			jsavedata["quests"]["progress"][i] = manager.savedInfo.questProgress[i];
			hash += manager.savedInfo.questActive[i].ToString().ToLower();
			hash += manager.savedInfo.questData[i].ToString().ToLower();
			hash += manager.savedInfo.questProgress[i].ToString();
		}
		
		for(int i=0; i<100; i++){
			jsavedata["tourny"]["active"][i].AsBool = manager.savedInfo.tournyActive[i];
			jsavedata["tourny"]["complete"][i].AsBool = manager.savedInfo.tournyData[i];
			hash += manager.savedInfo.tournyActive[i].ToString().ToLower();
			hash += manager.savedInfo.tournyData[i].ToString().ToLower();
		}
		
		for(int i=0; i<10; i++){
			jsavedata["boss"]["active"][i].AsBool = manager.savedInfo.bossActive[i];
			jsavedata["boss"]["complete"][i].AsBool = manager.savedInfo.bossData[i];
			hash += manager.savedInfo.bossActive[i].ToString().ToLower();
			hash += manager.savedInfo.bossData[i].ToString().ToLower();
		}

		for (int i=0; i<13; i++) {
			jsavedata["trophy"]["level"][i].AsInt = manager.savedInfo.trophy_level[i];
			jsavedata["trophy"]["progress"][i].AsFloat = manager.savedInfo.trophy_progress[i];
			hash += manager.savedInfo.trophy_level[i].ToString();
			hash += manager.savedInfo.trophy_progress[i].ToString();
		}
		
		jsavedata["mainland"]["beat"].AsBool = manager.savedInfo.mainlandBeat;
		jsavedata["num_wins"].AsInt = manager.savedInfo.numWins;
		jsavedata["gold"].AsInt = manager.savedInfo.gold;
		
		hash += manager.savedInfo.mainlandBeat.ToString().ToLower();
		hash += manager.savedInfo.numWins.ToString();
		hash += manager.savedInfo.gold.ToString();
		
		string sec = WGLib.md5(hash);
		
		
		Hashtable dreq = new Hashtable();
		dreq.Add("sync","yes");
		dreq.Add("ssid",manager.ssid);
		dreq.Add("sync_data",jsavedata.ToString());
		dreq.Add("sec",sec);
		
		manager.trans.CallTransaction(TransactType.SyncFile,dreq,string.Empty);
	}
	
	public void CreateAccountFinished(ArrayList response){
		
		Hashtable dres = response[0] as Hashtable;
		string status = dres["status"] as string;
		
		Debug.Log(status);
		
		
		if(status == "SUCCESS"){
			
			manager.SavePlayerLogin(inputCUsername.value,inputCPassword.value);
			
			inputUsername.value = inputCUsername.value;
			inputPassword.value = inputCPassword.value;
			
			WGGuiPopupWarning.Create("Account creation is successful!");
			
			NGUITools.SetActive(panelAccountCreate,false);
			NGUITools.SetActive(panelMain,true);
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Design.NewEvent("SceneLogin:CreateAccountSuccess"); GA_Queue.ForceSubmit();
			#endif
		}
		else if(status == "ERR_DUP_USER"){
			
			WGGuiPopupWarning.Create("Username has already been taken, please try another username.");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_DUP_USER"); GA_Queue.ForceSubmit();
			#endif
		}
		
		else if(status == "ERR_DUP_EMAIL"){
			
			WGGuiPopupWarning.Create("Email has already been registered, please use another email address.");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_DUP_EMAIL"); GA_Queue.ForceSubmit();
			#endif
		}
		
		else if(status == "ERR_INVALID_EMAIL"){
			
			WGGuiPopupWarning.Create("Invalid email format, please input a valid email address.");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_INVALID_EMAIL"); GA_Queue.ForceSubmit();
			#endif
		}
		
		else if(status == "ERR_INVALID_SECRETA"){
			
			WGGuiPopupWarning.Create("Invalid secret answer, only alphanumeric characters and spaces are allowed.");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,"ERR_INVALID_SECRETA"); GA_Queue.ForceSubmit();
			#endif
		}
	}
	
	public void LoginAccountFinished(ArrayList response){
		
		Hashtable dres = response[0] as Hashtable;
		string status = dres["status"] as string;
		
		if(status == "SUCCESS"){
			
			manager.ssid = dres["ssid"] as string;
			int syncfile = int.Parse(dres["sync"] as string);
			Debug.Log(manager.ssid);

			if(manager.hasOldSave && syncfile != 1){
				if(manager.savedInfo.mystatus == "FENNOVAN")
					WGGuiPopupWarning.Create(true, "A save file has been found! Do you wish to sync your save file to your account?", "SyncRequestNoClicked","SyncRequestYesClicked");
				else
					LoadIntoMap();
			}
			else
				LoadIntoMap();
			
			manager.SavePlayerLogin(inputUsername.value,inputPassword.value);
		}
		else{
			
			Debug.Log(status);
			
			if(status == "ERR_NO_USER_FOUND"){
				WGGuiPopupWarning.Create("Username not found, create a new account by clicking on the Create Account button.");
			}
			
			else if(status == "ERR_WRONG_PASSWORD"){
				WGGuiPopupWarning.Create("Incorrect username and password combination, please try again.");
			}
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
			buttonLogin.collider.enabled = true;
		}
	}
	
	
	public void RecoverAccountFinished(ArrayList response){
		
		Hashtable dres = response[0] as Hashtable;
		
		
		Debug.Log(dres["status"] as string);
		string status = dres["status"] as string;
		
		if(status == "SUCCESS"){
			WGGuiPopupWarning.Create("Your password has been reset.","ReturnToFront");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Design.NewEvent("SceneLogin:RecoverAccountSuccess"); GA_Queue.ForceSubmit();
			#endif
		}
		
		else if(status == "ERR_NO_USER_FOUND" || status == "ERR_NO_EMAIL_MATCH"){
			WGGuiPopupWarning.Create("Username and or email not found or incorrect.");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
		
		else{
			
			string[] paramsstatus = status.Split(' ');
			
			if(paramsstatus[0] == "ERR_NO_SECRETA_MATCH"){
				WGGuiPopupWarning.Create("Your secret answer does not match, please try again, a hint has been displayed.");
				int secretqid = int.Parse(paramsstatus[1]);
				recoverHint.text = WGLib.SecretQuestionIdToQuestion(secretqid);
				recoverHint.alpha = 1f;
			}
			
			else if(status == "ERR_INVALID_SECRETA"){
				WGGuiPopupWarning.Create("Invalid secret answer, only alphanumeric characters and spaces are allowed.");
			}
			
			else if( status == "ERR_INVALID_EMAIL" ){
				WGGuiPopupWarning.Create("Invalid email format, please input a valid email address.");
				
			}
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
	}
	
	public void InitializeFinished(JSONNode response){
		
		JSONNode dres = response[0];
		
		string status = dres["status"].ToString().Trim(new Char[]{'"'});
		Debug.Log(status);

		if(status == "SUCCESS"){
			
			JSONNode champions = dres["champions"];
			JSONNode teams = dres["curr_team"];
			JSONNode quests = dres["quests"];
			JSONNode trophies = dres["trophies"];
			int amulets = int.Parse(dres["amulets"].ToString().Trim(new Char[]{'"'}));
			JSONNode worldmap = dres["world"];
			int amulets_bought = int.Parse(dres["amulets_bought"].ToString().Trim(new Char[]{'"'}));
			
			manager.LoadOwnedChampionsOnline(champions);
			loading.IncrementBar();
			manager.LoadCurrentTeamPoolOnline(teams);
			loading.IncrementBar();
			manager.LoadCurrentQuestProgressOnline(quests);
			loading.IncrementBar();
			manager.LoadCurrentTrophyProgressOnline(trophies);
			loading.IncrementBar();
			manager.LoadGoldOnline(amulets);
			manager.LoadWorldMapData(worldmap);
			loading.IncrementBar();
			manager.LoadGoldBought(amulets_bought);
		}
		else if(status == "ERR_SESSION_EXP"){
			WGGuiPopupWarning.Create("Your session has expired, please log on again.","ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif	
		}
		else{
			WGGuiPopupWarning.Create("System error.","ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.error,status); GA_Queue.ForceSubmit();
			#endif
		}
	}
	
	public void GetAllChampionsOnlineFinished(JSONNode response){
		
		string status = response[0]["status"].ToString().Trim(new Char[]{'"'});
		Debug.Log(status);
		
		
		if(status == "SUCCESS"){
			
			manager.LoadAllChampionsOnline(response[0]["champions"]);
			loading.IncrementBar();
			Hashtable dreq = new Hashtable();
			dreq.Add("ssid",manager.ssid);
			manager.trans.CallTransaction(TransactType.GetAll,dreq,string.Empty);

		}
		else if(status == "ERR_SESSION_EXP"){
			WGGuiPopupWarning.Create("Your session has expired, please log on again.","ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
		else{
			WGGuiPopupWarning.Create("System error.","ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.error,status); GA_Queue.ForceSubmit();
			#endif
		}
	}

	public void GetAllMonstersOnlineFinished(JSONNode response){
		
		string status = response[0]["status"].ToString().Trim(new Char[]{'"'});
		Debug.Log(status);
		
		if(status == "SUCCESS"){
			
			manager.LoadAllMonstersOnline(response[0]["monsters"]);
			loading.IncrementBar();
			
		}
		else if(status == "ERR_SESSION_EXP"){
			WGGuiPopupWarning.Create("Your session has expired, please log on again.",  "ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
		else{
			WGGuiPopupWarning.Create("System error.","ReturnToLogin" );
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.error,status); GA_Queue.ForceSubmit();
			#endif
		}
	}

	
	public void GetAllQuestsOnlineFinished(JSONNode response){
		
		string status = response[0]["status"].ToString().Trim(new Char[]{'"'});
		Debug.Log(status);
		
		if(status == "SUCCESS"){
			
			manager.LoadAllQuestsOnline(response[0]["quests"]);
			loading.IncrementBar();

		}
		else if(status == "ERR_SESSION_EXP"){
			WGGuiPopupWarning.Create("Your session has expired, please log on again.", "ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
		else{
			WGGuiPopupWarning.Create("System error.","ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.error,status); GA_Queue.ForceSubmit();
			#endif
		}
	}
	
	public void GetAllGameDataOnlineFinished(){
		
		manager.LoadScene("WG_Scene_Menu");
	}
	
	public void SyncFileFinished(ArrayList response){
		
		Hashtable dres = response[0] as Hashtable;
		string status = dres["status"] as string;
		
		if(status == "SUCCESS"){
			
			if(manager.hasOldSave){ 
				manager.savedInfo.mystatus = "PRIVOTRO"; 
				manager.savedInfo.Save();
			}
			
			LoadIntoMap();
		}
		else if(status == "ERR_SESSION_EXP"){
			WGGuiPopupWarning.Create("Your session has expired, please log on again.",  "ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning,status); GA_Queue.ForceSubmit();
			#endif
		}
		else{
			WGGuiPopupWarning.Create("System error.", "ReturnToLogin");
			#if UNITY_IOS || UNITY_ANDROID || UNITY_WP_8_0 || UNITY_WP8
			GA.API.Error.NewEvent(GA_Error.SeverityType.error,status); GA_Queue.ForceSubmit();
			#endif
		}
	}
	
	
	
	bool EmailValid(string email){
		
		string newEmail = "^(?(\")(\"[^\"]+?\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9]{2,24}))$";
		
		if (email != null) 
			return Regex.IsMatch(email, newEmail, RegexOptions.IgnoreCase);
		else
			return false;
	}
}
