/*
 * Base behaviour for the game's screen states. Each state is a component on one shared GameObject.
 * Changing state adds the new state component by type name; its Awake takes the GameData from the
 * component it replaces, calls End on it and destroys it, and its Start then calls the subclass's
 * Begin. A static PanelManager, built once from the child Panels, runs panel, background and popup
 * transitions as coroutines. Back navigation uses a stack of state type names kept in GameData.
 * Awake also hooks Backend request events to a shared counter that shows a network-activity object
 * while any request is pending.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#endregion

[RequireComponent(typeof(MusicHandler))]
public abstract class AGameState : MonoBehaviour
{
	protected static readonly Color orange = new Color (0.9372549f, 0.5137255f, 0);
	protected static readonly Color blue = new Color(0, 0.667f, 0.941F);
	public GameData gameData;
	/// <summary>
	/// Static, so every state component shares one PanelManager. It is built in the first Awake
	/// from the Panels under that object, and later states reuse those panels.
	/// </summary>
	protected static PanelManager panelManager = null;
    protected MusicHandler musicHandler;

    private Action _alertMessageAction;

    protected Camera _gameCamera {get { return this.transform.camera; }}

    /// <summary>
    /// Looks up any FacebookLoginManager in the scene on every access. If none exists, it creates a
    /// GameObject that survives scene loads and carries both FacebookManager and
    /// FacebookLoginManager, so the first access creates it and later accesses find it.
    /// </summary>
    protected FacebookLoginManager facebookLoginManger {
        get
        {
            FacebookLoginManager objectFacebook = (FacebookLoginManager)FindObjectOfType(typeof(FacebookLoginManager));
            if(objectFacebook == null)
            {
                GameObject tempObject = new GameObject();
                DontDestroyOnLoad(tempObject);
                tempObject.AddComponent<FacebookManager>();
                objectFacebook = tempObject.AddComponent<FacebookLoginManager>();
            }
            return objectFacebook;
        }
    }

    /// <summary>
    /// Uses the same find-or-create pattern as facebookLoginManger, but for GoogleProxy, and names
    /// the created object "GoogleProxy".
    /// </summary>
    [SerializeField]
    protected GoogleProxy googleAnalytics
    {
        get
        {
            GoogleProxy objectGoogleProxy = (GoogleProxy)FindObjectOfType(typeof(GoogleProxy));
            if(objectGoogleProxy == null)
            {
                GameObject tempObject = new GameObject();
                DontDestroyOnLoad(tempObject);
                objectGoogleProxy = tempObject.AddComponent<GoogleProxy>();
                tempObject.name = "GoogleProxy";
            }
            return objectGoogleProxy;
        }
    }

    /// <summary>
    /// Runs as soon as AddComponent attaches this state, before Start calls Begin. gameData must be
    /// inherited here, because Begin in subclasses reads and edits stateHistory.
    /// </summary>
    public void Awake()
    {
        musicHandler = GetComponent<MusicHandler>();

		// Load language if required
        if( !Globalizer.isReady )
            Globalizer.LoadLanguage( "sv" );

        // Create PanelManager, but only once
        if( panelManager == null )
            panelManager = new PanelManager(GetComponentsInChildren<Panel>(true));
			
        // Copy gameData if existing, otherwise create a new gameData
        AGameState[] states = GetComponents<AGameState>();
        // GetComponents also returns this component, so any other AGameState found here is the
        // state being replaced.
        AGameState previous = states.FirstOrDefault( s => s != this );
        if( previous != null )
        {
            gameData = previous.gameData;
            // The old state's End clears the Backend done and error handlers. That has to happen
            // before the assignments below, or it would wipe this state's handlers.
            previous.End();
            Destroy( previous );
        }
        else
            gameData = ScriptableObject.CreateInstance<GameData>();

        networkActivity.SetActiveRecursively( false );
        // Shared completion handler for both success and error. The spinner hides only when the
        // last pending request ends. Example: two requests begin, so the count is 2 and the
        // spinner is shown on the first; one finishes, count 1, still shown; the other errors,
        // count 0, hidden.
        Action done = delegate
        {
            _networkActivity--;
            if( _networkActivity == 0 )
            {
                networkActivity.SetActiveRecursively( false );
            }
        };
        Backend.onRequestBegin = delegate
        {
            _networkActivity++;
            if( _networkActivity == 1 )
            {
                networkActivity.SetActiveRecursively( true );
            }

        };
        Backend.onRequestError = done;
        Backend.onRequestDone = done;
    }

    /// <summary>
    /// Static, so the pending-request count carries over when one state component replaces another.
    /// </summary>
    private static int _networkActivity = 0;
    /// <summary>
    /// Resolved by path relative to this object's transform on every access.
    /// </summary>
    private GameObject networkActivity { get { return transform.Find( "Camera/_NetworkLoading/Animate/_NetworkActivity" ).gameObject; } }

    public void Start()
	{
		Begin();
	}

    public void OnDisable()
    {
    }

    /// <summary>
    /// Clears only the done and error handlers; onRequestBegin is left in place. Overrides should
    /// call base.
    /// </summary>
    public virtual void End()
    {
        Backend.onRequestError = null;
        Backend.onRequestDone = null;
    }

    /// <summary>
    /// Escape is ignored while PanelManager reports it is not ready, so a running transition is not
    /// interrupted. With an empty history, Escape asks to quit; otherwise it goes back one state.
    /// </summary>
    public virtual void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) && panelManager.IsReady() )
        {
            if( gameData.stateHistory.Count == 0 )
            {
                BringInPopup( "ConfirmQuit");
            }
            else
            {
                ChangeStatePrevious();
            }
        }
    }

    /// <summary>
    /// Adds the component by type name. The new component's Awake then takes over from this one.
    /// The log only reports whether the added component is an AGameState.
    /// </summary>
    void ChangeStateNoHistory( string pState, bool pSaveHistory = false )
    {
        if( gameObject.AddComponent( pState ) is AGameState )
        {
            Debug.Log( "State Changed to " + pState );
        }
        else
        {
            Debug.LogError( pState + " is not a gamestate " );
        }
    }

    public void ChangeStatePrevious()
    {
        // Pops the last type name. The history must not be empty, which Update checks before
        // calling this. The current state is not pushed, so going back does not grow the stack.
        string previous = gameData.stateHistory[gameData.stateHistory.Count - 1];
        gameData.stateHistory.RemoveAt( gameData.stateHistory.Count - 1 );
        ChangeStateNoHistory(previous);
    }

    public void ChangeState<T>() where T : AGameState
    {
        // Pushes the current type name before switching, so ChangeStatePrevious can return here.
        // Example: from MainMenuState, ChangeState<GameModeSelectState>() leaves the history as
        // [MainMenuState].
        gameData.stateHistory.Add( GetType().Name );
        ChangeStateNoHistory(typeof(T).Name);
    }

    public abstract void Begin();

    /// <summary>
    /// Each BringIn method starts a PanelManager transition as a coroutine owned by this state
    /// component.
    /// </summary>
    public void BringInPanel(string pName)
    {
        StartCoroutine(panelManager.BringInPanel(pName));
    }

    public void BringInBackground(string pName)
    {
        StartCoroutine(panelManager.BringInBackground(pName));
    }

    public void BringInPopup(string pName, bool pInstant = false)
    {
        StartCoroutine(panelManager.BringInPopup(pName, pInstant));
    }

    /// <summary>
    /// Linear search over active children only, since includeInactive is false. It matches on
    /// GameObject name and returns the first hit, or null if none matches.
    /// </summary>
    protected T SearchElement<T>(string pName, bool pUnsafe = false) where T : UnityEngine.Component
    {
        foreach(T found in GetComponentsInChildren<T>(false))
        {
            if(found.name == pName)
                return found;
        }

        return null;
    }

    protected T SelectElement<T>(string pPath) where T : Component
    {
        return transform.Find(pPath).GetComponent<T>();
    }

    protected void DisplayNoInternetAlertMessage()
    {
        DisplayAlertMessage(Globalizer.GetLocalizedPhrase("errorHead"), Globalizer.GetLocalizedPhrase("errorBody"), Globalizer.GetLocalizedPhrase("errorOk"));
    }

    /// <summary>
    /// Fills the popup's labels by name and stores pAction. GUIAlertOk runs the stored action when
    /// the popup's button is pressed.
    /// </summary>
    protected void DisplayAlertMessage(string pHeaderText, string pBodyText, string pButtonText, Action pAction = null)
    {
        BringInPopup( "AlertMessage" );
        SearchElement<UILabel>( "AlertHead" ).text = pHeaderText;
        SearchElement<UILabel>( "AlertBody" ).text = pBodyText;
        SearchElement<UILabel>( "AlertOk" ).text = pButtonText;
        _alertMessageAction = pAction;
    }

    /// <summary>
    /// Stops any fade already running before starting a new one, so only one fade drives the
    /// volume. The coroutine is started by name so StopCoroutine can find it.
    /// </summary>
    protected void FadeVolume(float pValue)
    {
        StopCoroutine("_FadeVolume");
        StartCoroutine("_FadeVolume", pValue);
    }

    /// <summary>
    /// Uses real time, so the 0.2-second fade also runs when Time.timeScale is 0. Example: 0.1 s
    /// in, lerpValue is 0.5 and the volume is halfway to the target. The last loop pass has
    /// lerpValue above 1, which Mathf.Lerp clamps; the line after the loop sets the exact target.
    /// </summary>
    IEnumerator _FadeVolume(float targetVolume)
    {
        float lerpValue = 0;
        float initialVolume = AudioToggle.GetStandardVolume();
        float fakeDelta = Time.realtimeSinceStartup;

        while( lerpValue <= 1 )
        {
            lerpValue = (Time.realtimeSinceStartup - fakeDelta) / 0.2f;
            AudioToggle.SetStandardVolume( Mathf.Lerp( initialVolume, targetVolume, lerpValue ) );
            yield return null;
        }

        AudioToggle.SetStandardVolume( targetVolume );
    }

    /// <summary>
    /// Reports the restart, stops any running game, and zeroes the score. Setting IsSaved to false
    /// lets the next end-of-level screen save again.
    /// </summary>
    protected void ClearScoreForRestart()
    {
        GoogleAnalyticsTre.LevelRestart(LevelSession.ModeString, LevelSession.Level);

        if( GameInterface.Instance != null )
			GameInterface.Instance.StopGame(0f);

        LevelSession.Score = 0;
        LevelSession.IsSaved = false;
    }

    public void GUIAudioOn()
    {
        AudioToggle.toggle = true;
        Debug.Log("Audio On");
    }

    public void GUIAudioOff()
    {
        AudioToggle.toggle = false;
        Debug.Log("Audio Off");
    }

    /// <summary>
    /// Hides the popup, then runs the stored action once and clears it.
    /// </summary>
    public void GUIAlertOk()
    {
        BringInPopup("None");
        if( _alertMessageAction != null )
            _alertMessageAction();
        _alertMessageAction = null;
    }

    public void GUIConfirmQuitYes()
    {
        Application.Quit();
    }

    public void GUIConfirmQuitNo()
    {
        BringInPopup("None");
    }

    public void GUILeaderboard()
    {
        // Does nothing when already on the leaderboard, so the history gets no entry pointing back
        // to the same state.
        if (this is LeaderboardState) return;

        ChangeState<LeaderboardState>();
    }

    /// <summary>
    /// Left-pads with zeros to at least three characters: 7 becomes "007", and 1234 stays "1234".
    /// </summary>
    protected string FormatLevel(int pLevel)
    {
        string level = pLevel.ToString();
        while( level.Length < 3 )
            level = "0" + level;
        return level;
    }

    /// <summary>
    /// Rounds to the nearest integer, then left-pads to pDidigts characters. Example: 42.6 with 4
    /// digits gives "0043".
    /// </summary>
    protected string FormatScore(float pScore, int pDidigts)
    {
        string score = Mathf.RoundToInt(pScore).ToString();
        while( score.Length < pDidigts )
            score = "0" + score;
        return score;
    }

    /// <summary>
    /// Downloads the image at pUrl. On success it assigns the texture, turns the panel's depthPass
    /// off for one frame and back on, and disables the parent's collider if it has one. The
    /// download is disposed whether or not it succeeded.
    /// </summary>
    protected IEnumerator UpdateFacebookTexture(string pUrl, UITexture pTexture)
    {
        WWW www = new WWW(pUrl);
        yield return www;

        if(www.texture != null && www.error == null)
        {
            pTexture.mainTexture = www.texture;
            pTexture.panel.depthPass = false;
            yield return null;
            pTexture.panel.depthPass = true;

            if(pTexture.transform.parent.collider != null)
            {
                pTexture.transform.parent.collider.enabled = false;
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Adapts the login manager's callback, which takes a success flag and a function name, into
    /// separate success and failure actions. The function name is ignored.
    /// </summary>
    protected void FacebookLogin(Action pOnSuccess, Action pOnFail)
    {
        facebookLoginManger.LoginLogoutFacebook((pSuccess, pFunctionName) =>
            {
                if(pSuccess)
                {
                    pOnSuccess();
                }
                else
                {
                    pOnFail();
                }
            });
    }
}
