/*
 * Holds the fields shown for one save slot: level name, player name and level, relic name and win
 * cycle.
 */
using UnityEngine;

public class SaveGameSummary
{
  private int m_playerLevel = 0;
  private string m_activeLevelDisplayName = string.Empty;
  private string m_playerName = string.Empty;
  private string m_relicName = string.Empty;
  private int m_winnerCycle = 1;

  /// <summary>
  /// The default state marks an empty slot: empty strings, level 0 and winnerCycle 1, which isValid
  /// reports as false.
  /// </summary>
  public SaveGameSummary()
  {
  }

  public SaveGameSummary(string initActiveLevelDisplayName, string initPlayerName, int initPlayerLevel, string initRelicName, int initWinnerCycle)
  {
    m_activeLevelDisplayName = initActiveLevelDisplayName;
    m_playerName = initPlayerName;
    m_playerLevel = initPlayerLevel;
    m_relicName = initRelicName;
    m_winnerCycle = initWinnerCycle;
  }

  public string activeLevelDisplayName
  {
    get
    {
      return m_activeLevelDisplayName;
    }
    set
    {
      m_activeLevelDisplayName = value;
    }
  }

  public string playerName
  {
    get
    {
      return m_playerName;
    }
    set
    {
      m_playerName = value;
    }
  }

  public int playerLevel
  {
    get
    {
      return m_playerLevel;
    }
    set
    {
      m_playerLevel = value;
    }
  }

  public string relicName
  {
    get
    {
      return m_relicName;
    }
    set
    {
      m_relicName = value;
    }
  }

  /// <summary>
  /// True if any of the four display fields differs from its default; winnerCycle is not consulted,
  /// so a summary with only a cycle set is still invalid.
  /// </summary>
  public bool isValid
  {
    get
    {
      if (activeLevelDisplayName != string.Empty)
      {
        return true;
      }

      if (playerName != string.Empty)
      {
        return true;
      }

      if (playerLevel != 0)
      {
        return true;
      }

      if (relicName != string.Empty)
      {
        return true;
      }

      return false;
    }
  }

  public int winnerCycle
  {
    get
    {
      return m_winnerCycle;
    }
    set
    {
      m_winnerCycle = value;
    }
  }
}
