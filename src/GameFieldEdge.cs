/*
 * Marks enemies and animals as inside the play area when they cross an edge moving inward. Reports
 * enemies, animals and enemy splats to their handlers when they pass an edge moving outward. Each
 * edge object sets one side flag, and an optional camera anchor places it once and is then
 * switched off.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class GameFieldEdge : MonoBehaviour
{
	public bool leftEdge;
	public bool rightEdge;
	public bool topEdge;
	public bool botEdge;

	private tk2dCameraAnchor _cameraAnchor;

	private void Awake()
	{
		_cameraAnchor = GetComponent<tk2dCameraAnchor>();
		if (_cameraAnchor != null)
		{
			StartCoroutine(DisableAnchor());
		}
	}
	
	/// <summary>
	/// Gives the camera anchor one second to position the edge, then disables it so the edge stays
	/// where it was placed.
	/// </summary>
	private IEnumerator DisableAnchor()
	{
		yield return new WaitForSeconds(1.0f);
		_cameraAnchor.enabled = false;
	}
	
	private void OnTriggerEnter2D(Collider2D otherCol)
	{
		var enemy = otherCol.GetComponent<Enemy>();
		
		// Only a first entry counts, and only while moving inward: rightward through the left
		// edge, leftward through the right, downward through the top. The bottom edge never marks
		// entry.
		if (enemy != null && enemy.HasEnteredField == false)
		{
			if (leftEdge && enemy.BehaviorsData.RunDirection.x > 0 ||
				rightEdge && enemy.BehaviorsData.RunDirection.x < 0 ||
				topEdge && enemy.BehaviorsData.RunDirection.y < 0)
			{
				enemy.EnteredField();
				// Returning here stops the same collider from also being tested as an animal.
				return;
			}
		}
		
		// The Animal is read from the collider's parent, and only its body collider counts, so its
		// other child colliders are ignored.
		var animal = otherCol.transform.parent.GetComponent<Animal>();
		
		if (animal != null && animal.HasEnteredField == false && animal.body.gameObject == otherCol.gameObject)
		{
			if (leftEdge && animal.BehaviorsData.RunDirection.x > 0 ||
				rightEdge && animal.BehaviorsData.RunDirection.x < 0 ||
				topEdge && animal.BehaviorsData.RunDirection.y < 0)
			{
				animal.EnteredField();
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D otherCol)
	{
		var enemy = otherCol.GetComponent<Enemy>();
		
		if (enemy != null)
		{
			// Exit needs both outward motion and a position past the edge. For a left edge at x =
			// -5, an enemy at -5.2 running left is reported, but one at -4.8 is not. Enemies
			// ignore the bottom edge.
			if (leftEdge && (enemy.BehaviorsData.RunDirection.x < 0 && enemy.CachedTransform.position.x < transform.position.x) ||
				rightEdge && (enemy.BehaviorsData.RunDirection.x > 0 && enemy.CachedTransform.position.x > transform.position.x) ||
				topEdge && (enemy.BehaviorsData.RunDirection.y > 0 && enemy.CachedTransform.position.y > transform.position.y))
			{
				EnemyManager.Instance.LeftGameField(enemy);
				return;
			}
		}
		
		var animal = otherCol.transform.parent.GetComponent<Animal>();
		
		if (animal != null && animal.body.gameObject == otherCol.gameObject)
		{
			if (leftEdge && (animal.BehaviorsData.RunDirection.x < 0 && animal.CachedTransform.position.x < transform.position.x) ||
				rightEdge && (animal.BehaviorsData.RunDirection.x > 0 && animal.CachedTransform.position.x > transform.position.x) ||
				topEdge && (animal.BehaviorsData.RunDirection.y > 0 && animal.CachedTransform.position.y > transform.position.y) ||
				botEdge && (animal.BehaviorsData.RunDirection.y < 0 && animal.CachedTransform.position.y < transform.position.y))
			{
				AnimalManager.Instance.LeftGameField(animal);
				return;
			}
		}
		
		// Splats are tested by slide direction on all four edges.
		var enemySplat = otherCol.GetComponent<EnemySplat>();
		if (enemySplat != null)
		{
			if (leftEdge && (enemySplat.SlideDirection.x < 0 && enemySplat.transform.position.x < transform.position.x) ||
				rightEdge && (enemySplat.SlideDirection.x > 0 && enemySplat.transform.position.x > transform.position.x) ||
				topEdge && (enemySplat.SlideDirection.y > 0 && enemySplat.transform.position.y > transform.position.y) ||
				botEdge && (enemySplat.SlideDirection.y < 0 && enemySplat.transform.position.y < transform.position.y))
			{
				enemySplat.LeftGameField();
			}
		}
	}
}
