/*
 * Drives a match-status panel. Init fills a header with the map name, thumbnail and server region,
 * and creates one table row per ship for each team. After that, Update refreshes the countdown,
 * the alive counts and each team's top player every frame while the panel is active. Show and Hide
 * only set the requested visibility; Update fades the canvas group in or out, and once faded out
 * it shrinks the content to zero scale and stops working. Both tables are re-sorted with
 * ShipsComparator every frame before the first row of each is read as that team's best player.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class GamePlayMatchState : MonoBehaviour
{
  /// <summary>
  /// Awake assigns this field, so Instance is null until the component has awoken, and a later
  /// instance replaces an earlier one.
  /// </summary>
  private static GamePlayMatchState sInstance;
  /// <summary>
  /// The -1 starting values make the first refresh write the texts unless a getter returns -1;
  /// after that a text changes only when its value does.
  /// </summary>
  private int mLastTimer                              = -1;
  private int mLastPlayerTeamAlivePlayers             = -1;
  private int mLastEnemyTeamAlivePlayers              = -1;
  [SerializeField]
  private RectTransform mContent;
  [SerializeField]
  private CanvasGroup mContentCanvasGroup;
  [SerializeField]
  private RawImage mMapIcon;
  [SerializeField]
  private Text mMapText;
  [SerializeField]
  private Text mTimer;
  [SerializeField]
  private Text mServer;
  [SerializeField]
  private Text mPlayerTeamBestPlayer;
  [SerializeField]
  private Text mPlayerTeamAlivePlayers;
  [SerializeField]
  private Text mEnemyTeamBestPlayer;
  [SerializeField]
  private Text mEnemyTeamAlivePlayers;
  [SerializeField]
  private Transform mPlayerTeamTable;
  [SerializeField]
  private Transform mEnemyTeamTable;
  [SerializeField]
  private GamePlayMatchStateTableEntry mGamePlayMatchStateTableEntryPrefab;
  /// <summary>
  /// mInited makes Init run once. mVisible is the requested state, while mUpdateActive stays true
  /// through the fade-out after Hide.
  /// </summary>
  private bool mInited                                = false;
  private bool mVisible                               = false;
  private bool mUpdateActive                          = false;
  /// <summary>
  /// The cached ships let the name text be reassigned only when a different ship reaches the top
  /// row.
  /// </summary>
  private Ship mLastPlayerTeamBestPlayer              = null;
  private Ship mLastEnemyTeamBestPlayer               = null;

  public static GamePlayMatchState Instance
  {
    get
    {
      return sInstance;
    }
  }

  void Awake()
  {
    sInstance = this;
  }

  void Update()
  {
    if (!mUpdateActive)
    {
      return;
    }

    if (mVisible)
    {
      if (mContent.localScale != Vector3.one)
      {
        mContent.localScale = Vector3.one;
      }

      float currentAlpha = mContentCanvasGroup.alpha;
      if (currentAlpha < 1.0f)
      {
        // Alpha rises by 5 per second, so a full fade-in takes 0.2 s; at 60 fps each frame adds
        // about 0.083, and Min caps it at 1.
        mContentCanvasGroup.alpha = Mathf.Min(currentAlpha + Time.deltaTime * 5.0f, 1.0f);
      }
    }
    else
    {
      // Fade-out uses the same rate. Frames that are still fading fall through and keep refreshing
      // the data; below 0.01 the content is scaled to zero and Update does nothing until Show runs
      // again.
      mContentCanvasGroup.alpha -= Time.deltaTime * 5.0f;
      if (mContentCanvasGroup.alpha < 0.01f)
      {
        mUpdateActive       = false;
        if (mContent.localScale != Vector3.zero)
        {
          mContent.localScale = Vector3.zero;
        }
        return;
      }
    }

    int timer = GamePlaySceneController.Instance.GetBattleSecondsRemained();
    if (timer != mLastTimer)
    {
      mLastTimer = timer;
      // The remaining seconds become a TimeSpan so StringUtils can format them; 125 becomes 2
      // minutes 5 seconds.
      System.TimeSpan time = new System.TimeSpan(0, 0, mLastTimer);
      mTimer.text = StringUtils.GetFormatedTimeSpan(time);
    }

    int playerTeamAlivePlayers = GamePlayShipsManager.Instance.TeamAlivePlayers(ShipTeam.PlayerTeam);
    if (playerTeamAlivePlayers != mLastPlayerTeamAlivePlayers)
    {
      mLastPlayerTeamAlivePlayers = playerTeamAlivePlayers;
      mPlayerTeamAlivePlayers.text = mLastPlayerTeamAlivePlayers.ToString();
    }

    int enemyTeamAlivePlayers = GamePlayShipsManager.Instance.TeamAlivePlayers(ShipTeam.EnemyTeam);
    if (enemyTeamAlivePlayers != mLastEnemyTeamAlivePlayers)
    {
      mLastEnemyTeamAlivePlayers = enemyTeamAlivePlayers;
      mEnemyTeamAlivePlayers.text = mLastEnemyTeamAlivePlayers.ToString();
    }

    // Sorting must come first, because the best-player lookups below take child 0 as the top row.
    Sort(mPlayerTeamTable);
    Sort(mEnemyTeamTable);

    if (mPlayerTeamTable.childCount > 0)
    {
      Ship playerTeamshipBestPlayer = mPlayerTeamTable.GetChild(0).GetComponent<GamePlayMatchStateTableEntry>().GetShip();
      if (playerTeamshipBestPlayer != mLastPlayerTeamBestPlayer)
      {
        mLastPlayerTeamBestPlayer = playerTeamshipBestPlayer;
        mPlayerTeamBestPlayer.text = playerTeamshipBestPlayer.GetShipGamePlayData().GetPlayerName();
      }
    }
    else
    {
      mPlayerTeamBestPlayer.text = string.Empty;
    }

    if (mEnemyTeamTable.childCount > 0)
    {
      Ship enemyTeamShipBestPlayer = mEnemyTeamTable.GetChild(0).GetComponent<GamePlayMatchStateTableEntry>().GetShip();
      if (enemyTeamShipBestPlayer != mLastEnemyTeamBestPlayer)
      {
        mLastEnemyTeamBestPlayer = enemyTeamShipBestPlayer;
        mEnemyTeamBestPlayer.text = enemyTeamShipBestPlayer.GetShipGamePlayData().GetPlayerName();
      }
    }
    else
    {
      mEnemyTeamBestPlayer.text = string.Empty;
    }
  }

  /// <summary>
  /// The rows match the ships the manager reports when Init first runs, and the guard keeps
  /// repeated Show calls from creating duplicate rows.
  /// </summary>
  public void Init()
  {
    if (mInited)
    {
      return;
    }

    mInited = true;

    GamePlayShipsManager shipManager = GamePlayShipsManager.Instance;

    for (int i = 0; i < shipManager.PlayerTeamShipsCount(); ++i)
    {
      GamePlayMatchStateTableEntry entry = Instantiate(mGamePlayMatchStateTableEntryPrefab);
      // Passing false keeps the prefab's local layout values instead of preserving its world
      // position.
      entry.transform.SetParent(mPlayerTeamTable, false);
      entry.SetShip(shipManager.GetPlayerTeamShip(i));
    }

    for (int i = 0; i < shipManager.EnemyTeamShipsCount(); ++i)
    {
      GamePlayMatchStateTableEntry entry = Instantiate(mGamePlayMatchStateTableEntryPrefab);
      entry.transform.SetParent(mEnemyTeamTable, false);
      entry.SetShip(shipManager.GetEnemyTeamShip(i));
    }

    string mapLabel  = LanguageManager.Instance.GetTextValue("Map").ToUpper();
    string mapName   = MapMethods.GetTranslatedName(MapsManager.Instance.GetCurrentMap()).ToUpper();
    mMapText.text    = "<size=18>" + mapLabel + "</size>\n" +
                       "<color=#F2F2F2FF>" + mapName + "</color>";

    MapsManager mapsManager = MapsManager.Instance;
    mMapIcon.texture        = mapsManager.GetMapThumbnail(mapsManager.GetCurrentMap());

    // Offline play shows the localized text for CloudRegionCode.none instead of a Photon region.
    CloudRegionCode regionCode = GamePlaySceneController.IsOnline() ? PhotonNetwork.networkingPeer.CloudRegion : CloudRegionCode.none;
    mServer.text               = "<size=18>" + LanguageManager.Instance.GetTextValue("Server").ToUpper() + "</size>\n" +
                                 "<color=#F2F2F2FF>" + Utils.GetLocalizedRegion(regionCode).ToUpper() + "</color>";
  }

  /// <summary>
  /// Show resets alpha to 0 so every opening fades in, and it hides the aiming and ship-info
  /// overlays. It then calls Update at once so the texts are current before the first visible
  /// frame.
  /// </summary>
  public void Show()
  {
    Init();

    mVisible                     = true;
    mUpdateActive                = true;
    mContentCanvasGroup.alpha    = 0.0f;

    if (GamePlayArmedShipAiming.Instance)
    {
      GamePlayArmedShipAiming.Instance.Hide();
    }
    GamePlayShipInfoIndicators.Instance.Hide();

    Update();
  }

  /// <summary>
  /// Only mVisible is cleared here, and Update performs the fade-out. The overlays that Show hid
  /// come back immediately.
  /// </summary>
  public void Hide()
  {
    mVisible                     = false;

    if (GamePlayArmedShipAiming.Instance)
    {
      GamePlayArmedShipAiming.Instance.Show();
    }
    GamePlayShipInfoIndicators.Instance.Show();
  }

  /// <summary>
  /// Bubble sort over the table's children, leaving each row with a Compare result of at most zero
  /// against the next row. Moving entry1 to entry0's sibling index swaps the adjacent pair; rows
  /// [B, A] with Compare(B, A) &gt; 0 become [A, B]. Passes repeat until one makes no swap, so a
  /// table already in order costs count - 1 comparisons per frame.
  /// </summary>
  void Sort(Transform entries)
  {
    int count     = entries.childCount;

    bool swapped;
    do
    {
      swapped = false;
      for (int i = 1; i < count; ++i)
      {
        GamePlayMatchStateTableEntry entry0 = entries.GetChild(i - 1).GetComponent<GamePlayMatchStateTableEntry>();
        GamePlayMatchStateTableEntry entry1 = entries.GetChild(i).GetComponent<GamePlayMatchStateTableEntry>();

        if (ShipsComparator.Compare(entry0.GetShip(), entry1.GetShip()) <= 0)
        {
          continue;
        }

        entry1.transform.SetSiblingIndex(entry0.transform.GetSiblingIndex());
        swapped = true;
      }
    }
    while (swapped);
  }
}
