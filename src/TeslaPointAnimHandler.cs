/*
 * Forwards TeslaAntennaSpawned to the linked TeslaPoint, switching it to active.
 */
using UnityEngine;

public class TeslaPointAnimHandler : MonoBehaviour
{
    public TeslaPoint teslaPoint;

    public void TeslaAntennaSpawned()
    {
        teslaPoint.Activate();
    }
}
