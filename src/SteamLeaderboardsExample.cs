/*
 * Two Unity components built on the leaderboard singleton, SteamLeaderboardsMain.Instance.
 * ExampleScoreCacheUpload holds a queue of leaderboard and score pairs and sends the oldest one no
 * more than once every five real-time seconds. It drops that entry only after a successful upload
 * callback, so a failed entry is sent again. Examples draws an immediate-mode GUI in which each
 * button first downloads the current user's own entry. The button then shows that score, changes
 * it by 10 and uploads it, attaches UGC data to it, or reads that data back. Every asynchronous
 * result is written to m_displayText, and the next OnGUI pass draws it.
 */
using TorsaNex.Steam;
using TorsaNex.Steam.Data;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class ExampleScoreCacheUpload : MonoBehaviour
{
	/// <summary>
	/// Pending uploads, oldest first: the key is the leaderboard name and the value is the score;
	/// entry 0 stays in the queue until an upload of it succeeds.
	/// </summary>
	public List<KeyValuePair<string, int>> ScoresToUpload = new List<KeyValuePair<string, int>>();

	/// <summary>
	/// Real-time moment before which no new upload may start; it begins at 0, so a queued score
	/// goes out on the first Update.
	/// </summary>
	private float m_nextUploadTime = 0f;

	// Since leaderboards are rate limited, we need help of some kind of a cache manager to avoid unsent scores being lost
	private void Update()
	{
		if (m_nextUploadTime < Time.realtimeSinceStartup && ScoresToUpload.Count > 0)
		{
			// Sets the gate before the call is made. Example: an upload starting at 12.0 s blocks
			// new attempts until 17.0 s, and if the callback reported an error the same entry 0 is
			// tried again then.
			m_nextUploadTime = Time.realtimeSinceStartup + 5f;
			KeyValuePair<string, int> currScore = ScoresToUpload[0];
			SteamLeaderboardsMain.Instance.UploadScore(currScore.Key, currScore.Value, (LeaderboardsUploadedScoreEventArgs args) =>
			{
				if (!args.IsError)
				{
					// The list is public and may have been emptied before the callback runs; this
					// check keeps RemoveAt(0) from throwing on an empty list.
					if (ScoresToUpload.Count > 0)
					{
						ScoresToUpload.RemoveAt(0);
					}
				}
			});
		}
	}
}

public class Examples : MonoBehaviour
{
	/// <summary>
	/// Result text for the box; asynchronous callbacks overwrite it and the next OnGUI shows it.
	/// </summary>
	private string m_displayText = "Examples";
	private string m_leaderboardName = "Leaderboard";
	private string m_UGCData = "Very long UGC data to be attached, e.g. replay";

	private void Start()
	{
		SteamLeaderboardsMain.Instance.IsDebugLogEnabled = true;
	}

	private void OnGUI()
	{
		GUILayout.Box("Result:\n" + m_displayText);
		// TextField returns the edited text each frame, so assigning it back keeps the user's
		// typing.
		m_leaderboardName = GUILayout.TextField(m_leaderboardName);

		if (GUILayout.Button("Get Current User's Score"))
		{
			// A range of 0 around the user requests the user's own entry, so Scores[0] is taken as
			// that entry.
			SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(m_leaderboardName, 0, (LeaderboardsDownloadedScoresEventArgs p_resultArgs) =>
			{
				// Scores is checked before IsError, so an empty list with no error reads as "no
				// score yet".
				if (p_resultArgs.Scores.Count > 0)
				{
					m_displayText = p_resultArgs.Scores[0].ScoreString + " on " + p_resultArgs.LeaderboardName;
				}
				else if (!p_resultArgs.IsError)
				{
					m_displayText = "No score yet on " + p_resultArgs.LeaderboardName;
				}
				else
				{
					m_displayText = p_resultArgs.ErrorMessage;
				}
			});
		}

		GUILayout.Space(15f);
		if (GUILayout.Button("Increase Current User's Score"))
		{
			int scoreToAdd = 10;
			SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(m_leaderboardName, 0, (LeaderboardsDownloadedScoresEventArgs p_resultArgs) =>
			{
				// A missing entry counts as 0. Example: no entry uploads 10, and a score of 30
				// uploads 40.
				int currentPlayerScore = 0;
				if (p_resultArgs.Scores.Count > 0)
				{
					currentPlayerScore = p_resultArgs.Scores[0].Score;
				}
				currentPlayerScore += scoreToAdd;
				SteamLeaderboardsMain.Instance.UploadScore(m_leaderboardName, currentPlayerScore, (LeaderboardsUploadedScoreEventArgs p_leaderboardArgs) =>
				{
					if (!p_leaderboardArgs.IsError)
					{
						m_displayText = "Score increased to " + p_leaderboardArgs.ScoreString + " on " + p_leaderboardArgs.LeaderboardName;
					}
					else
					{
						m_displayText = p_leaderboardArgs.ErrorMessage;
					}
				});
			});
		}
		if (GUILayout.Button("Decrease Current User's Score"))
		{
			// Same flow as the increase button with -10. Example: 30 becomes 20, and no entry
			// uploads -10.
			int scoreToAdd = -10;
			SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(m_leaderboardName, 0, (LeaderboardsDownloadedScoresEventArgs p_resultArgs) =>
			{
				int currentPlayerScore = 0;
				if (p_resultArgs.Scores.Count > 0)
				{
					currentPlayerScore = p_resultArgs.Scores[0].Score;
				}
				currentPlayerScore += scoreToAdd;
				SteamLeaderboardsMain.Instance.UploadScore(m_leaderboardName, currentPlayerScore, (LeaderboardsUploadedScoreEventArgs p_leaderboardArgs) =>
				{
					if (!p_leaderboardArgs.IsError)
					{
						m_displayText = "Score decreased to " + p_leaderboardArgs.ScoreString + " on " + p_leaderboardArgs.LeaderboardName;
					}
					else
					{
						m_displayText = p_leaderboardArgs.ErrorMessage;
					}
				});
			});
		}

		GUILayout.Space(15f);
		m_UGCData = GUILayout.TextField(m_UGCData);
		if (GUILayout.Button("Upload UGC Data For Current User Score"))
		{
			SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(m_leaderboardName, 0, (LeaderboardsDownloadedScoresEventArgs p_resultArgs) =>
			{
				if (p_resultArgs.Scores.Count > 0)
				{
					// Re-uploads the unchanged score with the UGC text attached, using ascending
					// sort and numeric display. If the user has no entry, nothing is uploaded and
					// the display keeps its old text.
					SteamLeaderboardsMain.Instance.UploadScore(m_leaderboardName, p_resultArgs.Scores[0].Score, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric, "", m_UGCData, (LeaderboardsUploadedScoreEventArgs p_leaderboardArgs) =>
					{
						if (!p_leaderboardArgs.IsError)
						{
							m_displayText = "Successfully uploaded UGC data on " + p_leaderboardArgs.LeaderboardName;
						}
						else
						{
							m_displayText = p_leaderboardArgs.ErrorMessage;
						}
					});
				}
			});
		}

		if (GUILayout.Button("Download Current User Score UGC Data"))
		{
			SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(m_leaderboardName, 0, (LeaderboardsDownloadedScoresEventArgs p_resultArgs) =>
			{
				if (p_resultArgs.Scores.Count > 0)
				{
					// Fetches the UGC attached to the user's entry and shows it as a string
					// through GetContentString.
					SteamLeaderboardsMain.Instance.DownloadScoreUGCData(p_resultArgs.Scores[0], (LeaderboardsDownloadedUGCDataEventArgs p_UGCresultArgs) =>
					{
						m_displayText = "Current user score UGC data: " + p_UGCresultArgs.GetContentString();
					});
				}
			});
		}
	}
}
