/*
 * Makes a small map enemy wander forever: Start triggers the first random step, and every finished
 * iTween move calls MoveAgain again through its oncomplete callback.
 */
using UnityEngine;

/// <summary>
/// Логика для маленьких врагов на карте уровней
/// </summary>
public class EnemyMap : MonoBehaviour
{
    #region Стандартные методы Unity

    private void Start()
    {
        MoveAgain();
    }

    #endregion

    #region Методы

    /// <summary>
    ///  Передвинуть врага
    /// </summary>
    public void MoveAgain()
    {
        Vector3 tTargetPosition = transform.localPosition;

        Vector2 tMinLimit = MenuManager.Instance.mapMenu.minLimit;
        Vector2 tMaxLimit = MenuManager.Instance.mapMenu.maxLimit;

        // A random direction scaled to length 1 to 1.4; for example, (0.6, 0.8) normalizes to
        // itself and becomes (0.72, 0.96) at length 1.2.
        var tDelta = new Vector3(Random.Range(-1f, 1f), Random.Range(-0.8f, 0.8f), 0f);
        tDelta = tDelta.normalized * Random.Range(1f, 1.4f);

        tTargetPosition += tDelta;

        // x is clamped to the map menu limits, y to a fixed ±10.5.
        tTargetPosition.x = (tTargetPosition.x < tMinLimit.x) ? tMinLimit.x : tTargetPosition.x;
        tTargetPosition.x = (tTargetPosition.x > tMaxLimit.x) ? tMaxLimit.x : tTargetPosition.x;

        tTargetPosition.y = (tTargetPosition.y < -10.5f) ? -10.5f : tTargetPosition.y;
        tTargetPosition.y = (tTargetPosition.y > 10.5f) ? 10.5f : tTargetPosition.y;

        // At speed 0.2, a step of 1 to 1.4 units takes roughly 5 to 7 seconds.
        iTween.MoveTo(gameObject, iTween.Hash("position", tTargetPosition, "islocal", true, "speed", 0.2f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveAgain"));
    }

    #endregion
}
