using UnityEngine;
using TMPro;

public class UpdateFunds : MonoBehaviour
{

    public TextMeshProUGUI textMesh;

    // Update is called once per frame
    void Update()
    {
      // Skips the frame while no GameManager exists or it was destroyed, so the text keeps its
      // last value.
      if(GameManager.Instance)
      {
        textMesh.text = GameManager.Instance.GetFunds();
      }
    }
}
