/*
 * Shows, during a run, the face of the next score to beat and how many points are left to reach
 * it. Start builds a score list from the server's event scores or, without an event, from the
 * first NPC arena data, adds the player, sorts it ascending and clones one hidden face per entry.
 * _index points into that list; UpdateScore and UpdateNextPlayer call each other, so a score that
 * passes the target moves _index forward, possibly over several entries in one call. Score events,
 * arena START and texture downloads drive it, so Start must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class NextPlayerHUD : MonoBehaviour 
{
  public Renderer picture;
  public Renderer loadingIcon;
  public tk2dTextMesh nextScoreLeft;

  private List<GameEventScore> _scores;
  private List<Renderer> _faces;
  private int _index;
  private NPCArenaData _npcsData;

	private void Awake()
	{
    _scores = new List<GameEventScore>();
    _faces = new List<Renderer>();

    _index = 0;
	}

	private void Start()
	{
		ServerManager server = ServerManager.Instance;
    if (server != null && server.GameEvents.Length > 0 && PlayerData.CurrentArena.EventId > 0)
    {
      try
      {
        // A null reference anywhere while fetching the event scores leaves the list empty instead
        // of stopping Start.
        _scores = new List<GameEventScore>(server.GetGameEventScores(PlayerData.CurrentArena.EventId).ToArray());
      }
      catch (System.NullReferenceException)
      {
        _scores = new List<GameEventScore>();
      }
    }
    else
    {
      _scores = new List<GameEventScore>();

      // Getting npcs from gamedata
      NPCsData npcsData = Resources.Load<NPCsData>("RuntimePrefabs/GameData/NPCsData");
      _npcsData = npcsData.npcsArenaData[0];
      for (int i = 0; i < _npcsData.npcData.Length; i++)
      {
        GameEventScore newEntry = new GameEventScore(_npcsData.npcData[i].spriteName, _npcsData.npcData[i].name, _npcsData.npcData[i].score, 1, _npcsData.npcData[i].hero, true);
        _scores.Add(newEntry);
      }
    }

    if (PlayerData.UserProfile != null)
    {
  		// The player's entry copies the score of the last entry added before sorting (0 if there
  		// is none) and takes rank Count + 1; its ID, or "FaceIcon" without a profile, is what the
  		// early-return checks below look for.
  		_scores.Add(new GameEventScore(PlayerData.UserProfile.ID, PlayerData.UserProfile.Name, (_scores.Count == 0 ? 0 : _scores[_scores.Count - 1].Score), _scores.Count + 1, PlayerData.CurrentHero));
    }
    else
    {
      _scores.Add(new GameEventScore("FaceIcon", string.Empty, (_scores.Count == 0 ? 0 : _scores[_scores.Count - 1].Score), _scores.Count + 1, PlayerData.CurrentHero));
    }

    // Ascending order puts the lowest score at index 0, so _index only climbs as the player's
    // score rises.
    _scores.Sort((a, b) => (a.Score).CompareTo(b.Score));

    for (int i = 0; i < _scores.Count; i++)
    {
      Renderer face = (Renderer)Instantiate(picture);
      face.transform.parent = picture.transform.parent;
      face.transform.position = picture.transform.position;
      face.enabled = false;

      // Connection not available we use default facebook
      if (PlayerData.CurrentArena != null && PlayerData.CurrentArena.EventId > 0)
      {
  		  new Profile(_scores[i].PlayerID, string.Empty, string.Empty, string.Empty, string.Empty, false, false, string.Empty).PictureIntoTexture(face.GetComponent<tk2dSprite>());
      }
      else
      {
        face.GetComponent<tk2dSprite>().SetSprite(_scores[i].PlayerID);
      }
      _faces.Add(face);
    }

    picture.enabled = false;

    // The loading icon is shown only when faces come from downloaded pictures; DisableLoading
    // hides it again.
    loadingIcon.enabled = PlayerData.CurrentArena != null && PlayerData.CurrentArena.EventId > 0;
    UpdateScore(0, 0);
	}
  
  private void OnEnable()
  {
		ArenaManager.EventNewArenaState += ArenaStateChanged;
		GameManager.EventUpdatedScore += UpdateScore;
    ServerManager.EventDownloadedTexture += DisableLoading;
  }

  private void OnDisable()
  {
		ArenaManager.EventNewArenaState -= ArenaStateChanged;
  	GameManager.EventUpdatedScore -= UpdateScore;
    ServerManager.EventDownloadedTexture -= DisableLoading;
  }

	private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		switch (newState)
		{
			case EARENA_STATE.START: UpdateNextPlayer(0); break;
		}
	}

  private void UpdateNextPlayer(int newIndex)
  {
    // There is nothing to chase when the player is the only entry or no faces exist.
    if ((_scores.Count == 1 && _scores[0].PlayerID == (PlayerData.UserProfile != null ? PlayerData.UserProfile.ID : "FaceIcon")) || _faces.Count == 0)
    {
      return;
    }

    // An index equal to Count means every entry has been passed, so the player's own face is shown
    // instead.
    if (newIndex == _scores.Count)
    {
      int playerIndex = _scores.FindIndex(a => a.PlayerID == (PlayerData.UserProfile != null ? PlayerData.UserProfile.ID : "FaceIcon"));
      _faces[_index].enabled = false;
      _index = newIndex;
      _faces[playerIndex].enabled = true;
      return;
    }

    _faces.ForEach(face => face.enabled = false);
    _index = newIndex;
    _faces[_index].enabled = true;

    // Checking again at once means that if the current score already reaches this entry,
    // UpdateScore advances once more.
    UpdateScore(GameManager.Instance.CurrentScore, 0);
  }

  private void UpdateScore(int newScore, int increment)
  {
    if ((_scores.Count == 1 && _scores[0].PlayerID == (PlayerData.UserProfile != null ? PlayerData.UserProfile.ID : "FaceIcon")) || _faces.Count == 0)
    {
      // The format groups thousands and swaps commas for spaces, so 1234567 shows as 1 234 567
      // when the culture groups with commas.
      nextScoreLeft.text = newScore.ToString("#,0").Replace(',',' ');
      return;
    }

    if (_index == _scores.Count)
    {
      nextScoreLeft.text = newScore.ToString("#,0").Replace(',',' ');
    }
    else
    {
      // Example: with a target of 300 and a score of 120 the text shows 180; a score of 300 or
      // more moves on to the next entry.
      if (newScore < _scores[_index].Score)
      {
        nextScoreLeft.text = (_scores[_index].Score - newScore).ToString("#,0").Replace(',',' ');
      }
      else
      {
        UpdateNextPlayer(_index + 1);
      }
    }
  }

  private void DisableLoading(string playerId)
  {
    // The clamp keeps _index in range after UpdateNextPlayer has set it to Count.
    _index = Mathf.Min(_index, _scores.Count - 1);

    if (playerId == _scores[_index].PlayerID)
    {
      _faces[_index].enabled = true;
      loadingIcon.enabled = false;
    }
  }
}
