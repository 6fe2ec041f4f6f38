/*
 * Burns thruster fuel each frame that Jump is held and refills it otherwise, within 0 to 1.
 */
using UnityEngine;

public class PlayerControler : MonoBehaviour
{
    [SerializeField]
    private float thrusterFuelBurnSpeed = 1f;

    [SerializeField]
    private float thrusterFuelRegenSpeed = 0.3f;

    private float thrusterFuelAmount = 1f;

    public float GetThrusterFuelAmount(){
        return thrusterFuelAmount;
    }

    void Update(){
        if(Input.GetButton("Jump")){
            thrusterFuelAmount -= thrusterFuelBurnSpeed * Time.deltaTime;
        }else{
            thrusterFuelAmount += thrusterFuelRegenSpeed * Time.deltaTime;
        }
        // With 0.1 s frames, five held frames take 1 to 0.5, and one released frame brings it to
        // 0.53.
        thrusterFuelAmount = Mathf.Clamp(thrusterFuelAmount, 0f, 1f);
    }
}
