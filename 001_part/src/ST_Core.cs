using UnityEngine;

/// <summary>
/// Root of the framework, placed in the boot scene: holds the services' parameters, creates the
/// services in dependency order, starts the game's initializer and loads the save data, then
/// drives the clocks and the back key every frame.
/// </summary>
public class ST_Core : ST_Singleton<ST_Core>
{
	public ST_UIManager.Parameters UIManagerParameters = new ST_UIManager.Parameters();
	public ST_Time.Parameters TimeParameters = new ST_Time.Parameters();
	public ST_GameData.Parameters GameDataParameters = new ST_GameData.Parameters();
	public ST_GameCenter.Parameters GameCenterParameters = new ST_GameCenter.Parameters();

	protected override void Initialize()
	{
		// Game data comes first: the sound, language and game services register with it in their
		// Initialize.
		Create<ST_GameData>();
		Create<ST_Time>();
		Create<ST_Resources>();
		Create<ST_InputManager>();
		Create<ST_ScreenFade>();
		Create<ST_Localize>();
		Create<ST_SoundManager>();
		// The UI manager caches the boot scene's UI camera in its Initialize.
		Create<ST_UIManager>();
		Create<ST_SceneManager>();
		Create<ST_PurchaseManager>();
		Create<ST_GameCenter>();
		Create<ST_DebugManager>();

		// The game's singletons and tables (ST_GameStrings among its Objects) come next; then every
		// registered handler loads once.
		ST_GameInitializer aInitializer = FindObjectOfType(typeof(ST_GameInitializer)) as ST_GameInitializer;
		if (aInitializer != null)
		{
			aInitializer.Initialize();
		}
		ST_GameData.GetInstance().Load();
	}

	private void Create<T_TYPE>() where T_TYPE : ST_Singleton<T_TYPE>
	{
		if (ST_Singleton<T_TYPE>.GetInstance() == null)
		{
			new GameObject(typeof(T_TYPE).Name) { transform = { parent = transform } }.AddComponent<T_TYPE>();
		}
	}

	private void Update()
	{
		ST_Time.GetInstance().UpdateTimes();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ST_UIManager.GetInstance().DispatchEscape();
		}
	}

	private void FixedUpdate()
	{
		ST_Time.GetInstance().UpdateFixedTimes();
	}
}
