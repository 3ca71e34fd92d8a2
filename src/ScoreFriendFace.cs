/*
 * A friend entry in a score list that shows the friend's name, score and rank.
 */
using UnityEngine;
using System;

public class ScoreFriendFace : UserFace {
    public tk2dTextMesh userName, points, rank;

    protected override void SetFace(Profile profile) {
        // Profiles whose ID differs from this face's _profileID are ignored.
        if(!profile.ID.Equals(_profileID)) {
            return;
        }

        // get the profile info
        profile.NameIntoText(userName);

        base.SetFace(profile);
    }

    /// <summary>
    /// Commit is called after each text change so the new value is shown.
    /// </summary>
    public void SetData(int score, int position) {
        points.text = score.ToString();
        points.Commit();
        rank.text = position.ToString();
        rank.Commit();
    }
}
