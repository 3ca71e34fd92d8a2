using UnityEngine;
using System.Collections.Generic;

public class MissionsHUDContainer : MonoBehaviour
{
  public List<MissionObjective> elements;            // Mission objective HUD elements
  public Transform movableObject;                    // Object in charge to movemnt the background
  public tk2dSlicedSprite scaleSprite;               // The background of the elements
  public bool reverse = false;

  private const float _CHAR_SPACING = .4f;           // Space every character reprecent
  private const float _TWEEN_TIME = .3f;             // Representes the default time for the tweens
  private const float _HIDE_X = 3f;                  // Desipilitated elements position
  private const float _ELEM_SPACING_Y = 1f;          // The spaceing between the elements in 'Y'

  private Vector2 _initialSize;                      // Initial size values of the area (scale sprite)
  private Vector3 _initialBGPos;                     // Intial pos value of the move object
  private Vector3 _initialPosition;                  // Initial position of the container
  private Vector3 _initElemPosition;                 // Initial position of the first element
  private int _maxChars = 0;                         // Max number of chars

  private List<MissionObjective> _activeElements = null;   
  private List<LevelMission> _missions = null;
  
	// Sets the initial position and initial scale values
  public void Awake()
  {
    _initialSize = scaleSprite.dimensions;
    _initialPosition = transform.localPosition;
    _initialBGPos = movableObject.localPosition;
    _initElemPosition = elements[0].transform.localPosition;
  }
	
	// Attaches the the callback to an event
  public void OnEnable()
  {
    for (int i = 0; i < elements.Count; i++)
    {
      elements[i].EventUpdatedCounter += UpdateBackgroundX;
      elements[i].EventAnimationOver += RemoveElement;
    }
  }
	
	// Detaches the the callback to an event
  public void OnDisable()
  {
    for (int i = 0; i < elements.Count; i++)
    {
      elements[i].EventUpdatedCounter -= UpdateBackgroundX;
      elements[i].EventAnimationOver -= RemoveElement;
    }
  }

	// Sets the missions
	// Parameters: @missions - List of missions to be set
  public void SetMissions(List<LevelMission> missions)
  {
    _missions = missions;
    _activeElements = new List<MissionObjective>();
    _activeElements.Add(elements[0]);

    scaleSprite.dimensions = new Vector3(scaleSprite.dimensions.x, (_initialSize.y * 2f) * (_missions.Count - 1) + _initialSize.y);  // Set the scale height size depended in the number of missions!

    if (_missions.Count > 1)      // In this case 2 missions shown
    {
      _activeElements.Add(elements[1]);
      _activeElements[0].transform.localPosition = _activeElements[1].transform.localPosition - (Vector3.up * _ELEM_SPACING_Y);
      _activeElements[1].gameObject.SetActive(true);
    }
    else    // In this case 1 mission shown
    {
      _activeElements[0].transform.localPosition = _initElemPosition;
      elements[1].gameObject.SetActive(false);
    }

    for (int i = 0; i < _missions.Count; i++)
    {
      _activeElements[i].SetMission(_missions[i]);
    }
  }

	// Sets the initial position and veriables to be ready for launches
  public void ResetMissions()
  {
    transform.localPosition = _initialPosition;          // Set initial position

    _activeElements = new List<MissionObjective>();
    _activeElements.Add(elements[0]);

    scaleSprite.dimensions = new Vector3(scaleSprite.dimensions.x, (_initialSize.y * 2f) * (_missions.Count - 1) + _initialSize.y);  // Set the scale height size depended in the number of missions!

    if (_missions.Count > 1)      // In this case 2 missions shown
    {
      _activeElements.Add(elements[1]);
      _activeElements[0].transform.localPosition = _activeElements[1].transform.localPosition - (Vector3.up * _ELEM_SPACING_Y);
    }
    else if (_activeElements.Count > 1)    // In this case 1 mission shown
    {
      _activeElements[0].transform.localPosition = _activeElements[1].transform.localPosition + (Vector3.up * _ELEM_SPACING_Y);
    }

    foreach (MissionObjective element in _activeElements)
    {
      element.Reset();
    }

    if (enabled && gameObject.activeInHierarchy)
    {
      for (int i = 0; i < elements.Count; i++)
      {
        elements[i].EventUpdatedCounter -= UpdateBackgroundX;
        elements[i].EventAnimationOver -= RemoveElement;
        elements[i].EventUpdatedCounter += UpdateBackgroundX;
        elements[i].EventAnimationOver += RemoveElement;
      }
    }
  }

	// Callback to update the x position of the moving object
  private void UpdateBackgroundX()
  {
    // Get the max text charactar of all missions
    int maxChars = -1;
    for (int i = 0; i < elements.Count; i++)
    {
      maxChars = Mathf.Max(maxChars, elements[i].counter.text.Length);
    }

    // If the max chars has change, we update the background position
    if (_maxChars != maxChars)
    {
      _maxChars = maxChars;
      iTween.MoveTo(movableObject.gameObject, iTween.Hash("x", _initialBGPos.x + _CHAR_SPACING * _maxChars * (reverse ? -1 : 1), "islocal", true, "time", _TWEEN_TIME, "easetype", iTween.EaseType.linear));
    }
  }
	
	// Shrinks the background and moves the elements above the removed one up, or hides the container when none is left
  private void UpdateElementsY(int index)
  {
    if (_activeElements.Count > 0)
    {
      iTween.ValueTo(gameObject, iTween.Hash("from", scaleSprite.dimensions.y, "to", scaleSprite.dimensions.y - (_initialSize.y) * 2f, "time", _TWEEN_TIME, "onupdatetarget", gameObject, "onupdate", "TweenYOnUpdateCallBack", "easetype", iTween.EaseType.linear));
      for (int i = 0; i < index; i++)
      {
        iTween.MoveAdd(_activeElements[i].gameObject, iTween.Hash("y", _ELEM_SPACING_Y, "time", _TWEEN_TIME, "easetype", iTween.EaseType.linear));
      }
    }
    else
    {
      iTween.MoveAdd(gameObject, iTween.Hash("x", _HIDE_X, "time", _TWEEN_TIME));
    }
  }

	// Remove the element from the list and add/reset callback
  public void RemoveElement(MissionObjective element)
  {
    int index = _activeElements.IndexOf(element);

    _activeElements.Remove(element);

    UpdateElementsY(index);
    
    element.EventUpdatedCounter -= UpdateBackgroundX;
    element.EventAnimationOver -= RemoveElement;
  }

	// Callback to scale vertically the scale sprite area
  private void TweenYOnUpdateCallBack(float newValue)
  {
    scaleSprite.dimensions = new Vector2(scaleSprite.dimensions.x, newValue);
  }
}
