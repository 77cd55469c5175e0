using System;

public class GameData
{
    private static GameData instance;
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    public bool isBossModel;
    public int curCoin;
    public int curExperience;
    public int JumpMission;
    public int BeatEnemyCountChange;
    public float Power;
    public float AddEnergyValue;

    public event Action<bool> IsPauseChangeEvent;
    private bool isPause;
    public bool IsPause
    {
        get { return isPause; }
        set
        {
            if (isPause == value)
            {
                return;
            }
            isPause = value;
            if (IsPauseChangeEvent != null)
            {
                IsPauseChangeEvent(value);
            }
        }
    }
}
