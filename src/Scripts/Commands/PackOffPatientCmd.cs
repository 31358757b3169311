/*
 * Routes a patient (the notification Body) out of the hospital by queuing destinations, then sets
 * IDLE_IS_DEATH. Without an entrance or any exit path, the patient is sent straight to a random
 * exit. Otherwise it first walks to whichever hospital point lies nearer the chosen exit.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class PackOffPatientCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        HospitalProxy pxHospital = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;

        Patient patient = notification.Body as Patient;
        patient.EnableCollider(true);
        WaittingArea randExit = pxHospital.GetRandomExit();
        WaittingArea hospitalEnt = pxHospital.PATH_ENTER;

        if (hospitalEnt == null || pxHospital.PATH_EXIT.Count == 0)
        {
            patient.AddDest(randExit);
            patient.IDLE_IS_DEATH = true;
            return;
        }

        WaittingArea hospitalExit = pxHospital.PATH_EXIT[0];

        // Both distances are grid (Manhattan) distances. For an exit at (10,2), a hospital exit at
        // (4,2) is 6 away and an entrance at (8,5) is 5 away, so the entrance is chosen.
        int backDisFromExit = Mathf.Abs(randExit._x - hospitalExit._x) + Mathf.Abs(randExit._y - hospitalExit._y);
        int backDisFromEnt = Mathf.Abs(randExit._x - hospitalEnt._x) + Mathf.Abs(randExit._y - hospitalEnt._y);

        // On a tie, or when the exit is nearer, a random PATH_EXIT entry is queued, not
        // necessarily the first one that was measured.
        patient.AddDest(backDisFromEnt < backDisFromExit ? hospitalEnt : pxHospital.PATH_EXIT[Random.Range(0, pxHospital.PATH_EXIT.Count)]);

        if (randExit != null)
        {
            patient.AddDest(randExit);
        }

        patient.IDLE_IS_DEATH = true;
    }
}
