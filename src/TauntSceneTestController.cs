/*
 * Drives a test taunt screen. It sets the chosen language, loads translated continue messages from
 * an XML resource, spawns the screen prefab and fills it with the enemy's picture, name and first
 * line. The spawned screen calls back through the static Instance, which reuses the stored screen
 * and text counter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class TauntSceneTestController : MonoBehaviour
{
    public static TauntSceneTestController Instance { get; private set; }

	public string enemy;
    public string language;
    public int conversationNumber;

    [Header("Prefab")]
    public GameObject tauntScenePrefab;
    
    private GameObject tauntSceneGO;
    private TauntSceneTest tauntScene;

    private int tauntTextCounter;
    private List<string> continueTexts;

    void Awake()
    {
        // Only the first controller becomes Instance; later ones are not reachable through it.
        if ( Instance == null )
            Instance = this;

        // Time is frozen while the taunt runs, which is why the screen waits in real time.
        Time.timeScale = 0f;
    }

    public void StartTauntScene()
    {
        I18N.Instance.SetLanguage(language);

        // A previous screen is destroyed so repeated starts do not stack screens.
        if ( tauntSceneGO )
        {
            Destroy( tauntSceneGO );
        }

        TextAsset continueTextResource = Resources.Load( "Config/TauntScene/TauntTextContinueMessages" ) as TextAsset;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml( continueTextResource.text );

        XmlNodeList nodes = xmlDoc.GetElementsByTagName( "text" );

        continueTexts = new List<string>();
        for ( int i = 0; i < nodes.Count; i++ )
        {
            // Each text element's content is an I18N key, and the messages keep their order in the
            // file.
            continueTexts.Add( I18N.Instance.Get( nodes[i].InnerText ) );
        }

        tauntSceneGO = Instantiate( tauntScenePrefab );
        tauntScene = tauntSceneGO.GetComponent<TauntSceneTest>();  

        tauntTextCounter = 0;

        tauntScene.characterImage.sprite = TauntSceneUtil.Instance.GetTauntSceneImage( enemy );
        try
        {
            TauntSceneUtil.Instance.SetTauntSceneText( enemy, conversationNumber );
            tauntScene.CurrentLevel = 1;
            tauntScene.bossName.text = enemy;
            handleTauntSceneText();
            tauntScene.StartAnimations();
        }
        catch(NullReferenceException)
        {
            Destroy( tauntSceneGO );
        }
	}

	private void handleTauntSceneText()
	{
        tauntScene.speechBubbleText.text = TauntSceneUtil.Instance.Texts[ tauntTextCounter ];

		tauntScene.buttonText.text = I18N.Instance.Get("taunscene.continues.default");

		Destroy( tauntSceneGO, 0.5f );
    }

	public void HandleNextTauntSceneText()
	{
		if ( tauntTextCounter < TauntSceneUtil.Instance.Texts.Count - 1 )
			tauntTextCounter++;
		handleTauntSceneText();
    }
}
