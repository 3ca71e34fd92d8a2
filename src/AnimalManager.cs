/*
 * Pulls animals from a pool, fills them in from an AnimalSpawn description and registers each one
 * with its wave. DeactivateAnimal reverses this: it removes the animal from its wave, has the wave
 * re-check itself and pushes the animal back to the pool. Smashing raises an event with the
 * current game mode, moves the shared ghost object to the animal and passes control to
 * GameManager. Static events let other code watch spawns, deactivations and smashes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager object for Animal 
/// </summary>
public class AnimalManager : MonoBehaviour
{
    #region Delegates
    public static event System.Action<EWAVE_ELEMENT_TYPE, UnityEngine.Object> EventSpawnedElement;
    public static event System.Action<EWAVE_ELEMENT_TYPE, UnityEngine.Object> EventDeactivatedElement;
    public static event System.Action<Animal, EGAME_MODE> EventAnimalSmashed;
    #endregion

    #region STATIC INSTANCE
    static AnimalManager _instance;
    #endregion

    #region Singleton
    public static AnimalManager Instance
    {
        get
        {
            // Finds the scene instance on first access and caches it. While none exists it returns
            // null and searches again on every access.
            _instance = (_instance == null) ? FindObjectOfType(typeof(AnimalManager)) as AnimalManager : _instance;
            return _instance;
        }
    }
    #endregion

    #region Behavior Events / Animal Spawned
    
    public Animal SpawnAnimal(AnimalSpawn animalSpawn)
    {
        Animal animal = PoolManager.Instance.PullObject(animalSpawn.AnimalType);
        // The pulled instance may be a reused one, so it is reset before any of the assignments
        // below.
        animal.ResetData();

        if (animalSpawn.WavePath != null)
        {
            animal.WavePath = animalSpawn.WavePath;
            // The path keeps a back-reference to the animal. The first target is read at the
            // path's current NextWaypointIndex, so that index must lie inside Waypoints.
            animal.WavePath.Animal = animal;
            animal.WavePath.NextWaypointPosition = animal.WavePath.Waypoints[animal.WavePath.NextWaypointIndex].Position;

            animal.BehaviorsData.ResetBehaviors(true, 0);
        }

        animal.AnimalType = animalSpawn.AnimalType;
        animal.AnimalColor = animalSpawn.AnimalColor;

        animal.BehaviorsData.SpawnPosition = animalSpawn.SpawnPosition;
        animal.BehaviorsData.StartPosition = animalSpawn.StartPosition;
        animal.BehaviorsData.StartDelay = animalSpawn.StartDelay;
        
        animal.BehaviorsData.IgnoreExitCollider = animalSpawn.IgnoreExitCollider;
        animal.BehaviorsData.SetWalkData(animalSpawn.RunDirection, animalSpawn.RunSpeed);
        animal.Spawn(animalSpawn.Wave, animalSpawn.StartBehavior, animalSpawn.SpawnPosition);

        if (EventSpawnedElement != null)
        {
            EventSpawnedElement(EWAVE_ELEMENT_TYPE.ANIMAL, animal);
        }

        // The wave is stored on the animal so DeactivateAnimal can later remove it from this same
        // ActiveElements list.
        animal.BehaviorsData.AnimalWave = animalSpawn.AnimalWave;
        animal.BehaviorsData.AnimalWave.ActiveElements.Add(animal);
        return animal;
    }
    
    public void PlayerSmashed(Animal animal)
    {
        if (EventAnimalSmashed != null)
        {
            EventAnimalSmashed(animal, GameManager.Instance.GameMode);
        }

        GameManager.Instance.GameAssets.animalGhost.transform.position = animal.CachedTransform.position;
        GameManager.Instance.GameAssets.animalGhost.SetActive(true);

        GameManager.Instance.PlayerSmashedAnimal(animal);
    }

    public void LeftGameField(Animal animal)
    {
        // Flagged animals stay active and registered when they cross the field's edge.
        if (animal.BehaviorsData.IgnoreExitCollider)
        {
            return;
        }

        DeactivateAnimal(animal);
    }

    public void AnimalEaten(Animal animal)
    {
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_ATTACK, ESOUND_TYPE.FX);
        // This only hides the object; it is not removed from its wave or returned to the pool.
        animal.gameObject.SetActive(false);
    }

    public void DeactivateAnimal(Animal animal)
    {
        // Removal comes before CheckStatus so the wave checks the updated ActiveElements.
        animal.BehaviorsData.AnimalWave.ActiveElements.Remove(animal);
        animal.BehaviorsData.AnimalWave.CheckStatus();

        if (EventDeactivatedElement != null)
        {
            EventDeactivatedElement(EWAVE_ELEMENT_TYPE.ANIMAL, animal);
        }

        PoolManager.Instance.PushObject(EPOOL_TYPE.ANIMAL, animal);
    }
    #endregion
}
