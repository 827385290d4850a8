/*
 * Singleton that spawns the player car and a chain of trailers behind it, hands weapons to the
 * first vehicle with room, and supplies targets and the car list to other systems. Start creates
 * the car, points the camera at it and adds the first prefab in weaponPrefabs; SpawnTrailer
 * appends trailers and registers them with StatsManager and the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCarController : MonoBehaviour
{
    [SerializeField] private CarPlayer playerPrefab;
    [SerializeField] private CarTrailer trailerPrefab;
    public List<CarWeaponBase> weaponPrefabs = new();
    [SerializeField] private Vector3 playerSpawnPoint;
    [SerializeField] private float carSize;

    public CarPlayer playerCar;
    private List<CarTrailer> trailers = new();

    public static PlayerCarController Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Instance = this;
        if (playerPrefab)
        {
            playerCar = Instantiate(playerPrefab, playerSpawnPoint, Quaternion.identity);
            
            CameraFollow.Instance.SetTarget(playerCar.transform);

            // Requires weaponPrefabs to hold at least one entry, else this throws.
            AddWeapon(weaponPrefabs[0]);
        }
        else
        {
            Debug.LogError("Player prefab not set");
        }
    }

    void Update() { }

    /// <summary>
    /// Tries the player car first, then trailers in spawn order; if none accepts, the weapon is not
    /// added anywhere.
    /// </summary>
    public void AddWeapon(CarWeaponBase weaponPrefab)
    {
        if (!playerCar.weaponController.TryToAddWeapon(weaponPrefab))
        {
            foreach (CarTrailer trailer in trailers)
            {
                if (trailer.weaponController.TryToAddWeapon(weaponPrefab))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Counts free slots on trailers only; the player car's slots are not checked.
    /// </summary>
    public bool HasEmptySlot()
    {
        foreach (CarTrailer trailer in trailers)
        {
            if (trailer.weaponController.slots.Count > trailer.weaponController.weapons.Count)
            {
                return true;
            }
        }
        return false;
    }

    public CarBase GetTarget()
    {
        // With trailers present, a trailer is picked half the time, chosen uniformly; otherwise
        // the player car is returned.
        if (trailers.Count > 0 && Random.Range(0, 2) > 0)
        {
            return trailers[Random.Range(0, trailers.Count)];
        }
        return playerCar;
    }

    public List<CarBase> GetAllCarcontrollers()
    {
        var result = new List<CarBase> { playerCar };

        foreach (CarTrailer trailer in trailers)
        {
            result.Add(trailer);
        }

        return result;
    }

    public void SpawnTrailer()
    {
        if (!trailerPrefab)
        {
            Debug.LogError("Trailer prefab not set");
            return;
        }

        CarTrailer newTrailer;

        // Each trailer spawns carSize behind the last one in the chain, facing the same way, and
        // attaches to it.
        if (trailers.Count > 0)
        {
            var lastTrailer = trailers[trailers.Count - 1];
            Vector3 offset = lastTrailer.transform.position - (lastTrailer.transform.forward * carSize);
            newTrailer = Instantiate(trailerPrefab, offset, lastTrailer.transform.rotation);
            newTrailer.Attach(lastTrailer);
        }
        else
        {
            Vector3 offset = playerCar.transform.position - (playerCar.transform.forward * carSize);
            newTrailer = Instantiate(trailerPrefab, offset, playerCar.transform.rotation);
            newTrailer.Attach(playerCar);
        }
        StatsManager.Instance.CalculateStats(newTrailer);
        
        CameraFollow.Instance.SetTargetB(newTrailer.transform);
        // Count is read before the Add below, so the first trailer gives height 20 and the second
        // 23.
        CameraFollow.Instance.SetCameraOffset(new Vector3(0, 20 + trailers.Count * 3, 0));

        trailers.Add(newTrailer);
    }
}
