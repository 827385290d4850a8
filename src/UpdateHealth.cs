/*
 * Each frame, sets a UI slider to the player car's health divided by its maximum health.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateHealth : MonoBehaviour
{
  public Slider slider; 
    // Update is called once per frame
    public void Update()
    {
      // Leaves the slider unchanged while no player car is set.
      if(PlayerCarController.Instance.playerCar!=null)
      {
        var health = PlayerCarController.Instance.playerCar.HealthBase; 
        slider.value = health.Health/health.MaxHealth;
      }
      
    }
}
