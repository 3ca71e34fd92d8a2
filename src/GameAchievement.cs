/*
 * Base for achievements that count toward a Goal. Setting CurrentValue ignores values that would
 * not raise it or that arrive after completion; reaching the Goal clamps the value, marks it
 * completed, calls RemovePointer and reports to AchievementsManager. _oldValue holds the last
 * saved value so SaveData can return early when nothing changed.
 */
using UnityEngine;

public abstract class GameAchievement
{
    protected int _currentValue;
    protected int _oldValue;

    public int ID
    {
        get;
        protected set;
    }

    public string StoreID
    {
        get;
        protected set;
    }
    
    public bool Completed
    {
        get;
        protected set;
    }

    public int Goal
    {
        get;
        protected set;
    }

    public int CurrentValue
    {
        get { return _currentValue; }
        set
        {
            if (ValueChangeCheck(value)) return;

            _currentValue = value;

            if (_currentValue >= Goal)
            {
                _currentValue = Goal;
                Completed = true;
                RemovePointer();

                AchievementsManager.Instance.AchievementCompleted(this);
            }
        }
    }

    protected GameAchievement(int id, string storeID, int goal, int currentValue)
    {
        _currentValue = currentValue;
        _oldValue = _currentValue;

        ID = id;
        StoreID = storeID;
        Goal = goal;

        // An achievement created already at its goal starts completed and is not reported through
        // the setter.
        Completed = _currentValue >= Goal;
    }

    public virtual void SaveData()
    {
        if (_currentValue == _oldValue) return;
        _oldValue = _currentValue;
    }

    protected virtual bool ValueChangeCheck(int value)
    {
        // Returns true to reject: with a current value of 3, setting 3 or 2 is ignored and 4 is
        // accepted.
        return Completed || _currentValue >= value;
    }

    protected abstract void AddPointer();

    protected abstract void RemovePointer();
}
