/*
 * Builds a high score menu, possibly hiding other players' names. Both Initialize overloads first
 * pass the scores through FilterHighScoreNames. Each then requests one pooled listing per score,
 * assigns and enables each in order, and passes them to the base setup with the first listing's
 * header, or an empty one. The second overload also highlights every row whose rank equals
 * highlightRank.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/High Score Select Request")]
public
class HighScoreSelectRequest : SelectRequest
{
  public
  void
  Initialize(List<HighScore> scores,
             string          footerText)
  {
    scores = FilterHighScoreNames(scores);

    List<HighScoreListing> listings =
      ListingManager.RequestHighScoreListings(scores.Count);

    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (HighScore value in scores)
    {
      i++;
      listings[i].Assign(value);
      listings[i].Enable();
      uiListings.Add(listings[i]);
    }

    if (listings.Count != 0)
    {
      _Initialize(uiListings, listings[0].GenerateHeader(), footerText);
    }
    else
    {
      _Initialize(uiListings, string.Empty, footerText);
    }
  }

  public
  void
  Initialize(List<HighScore> scores,
             string          footerText,
             int             highlightRank)
  {
    scores = FilterHighScoreNames(scores);

    List<HighScoreListing> listings =
      ListingManager.RequestHighScoreListings(scores.Count);

    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (HighScore value in scores)
    {
      i++;
      listings[i].Assign(value);
      listings[i].Enable();

      // Every score with the matching rank is highlighted, so tied ranks mark more than one row.
      if (highlightRank == value.rank)
      {
        listings[i].highlighted = true;
      }

      uiListings.Add(listings[i]);
    }

    if (listings.Count != 0)
    {
      _Initialize(uiListings, listings[0].GenerateHeader(), footerText);
    }
    else
    {
      _Initialize(uiListings, string.Empty, footerText);
    }
  }

  protected
  List<HighScore>
  FilterHighScoreNames(List<HighScore> scores)
  {
    // With the option on, the list is returned as given and no names change.
    if (OptionManager.showOtherPlayerNames.setting == YesOrNoOption.Setting.Yes)
    {
      return scores;
    }

    // The new list holds the same HighScore objects as the input, so renaming below also changes
    // the caller's entries.
    List<HighScore> filteredScores = new List<HighScore>(scores);
    List<int> availableIds = ScoreManager.GetScoreIds();

    foreach (HighScore score in filteredScores)
    {
      // Any score whose id is missing from ScoreManager.GetScoreIds has its name replaced with
      // "Player".
      if (!availableIds.Contains(score.id))
      {
        score.name = "Player";
      }
    }

    return filteredScores;
  }
}
