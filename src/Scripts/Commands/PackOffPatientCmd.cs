using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class PackOffPatientCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        HospitalProxy pxHospital = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;

        Patient body = notification.Body as Patient;
        body.EnableCollider(true);
        WaittingArea randExit = pxHospital.GetRandomExit();
        WaittingArea hospitalEnt = pxHospital.PATH_ENTER;

        if (hospitalEnt == null || pxHospital.PATH_EXIT.Count == 0)
        {
            body.AddDest(randExit);
            body.IDLE_IS_DEATH = true;
            return;
        }

        WaittingArea hospitalExit = pxHospital.PATH_EXIT[0];

        int backDisFromExit = Mathf.Abs(randExit._x - hospitalExit._x) + Mathf.Abs(randExit._y - hospitalExit._y);
        int backDisFromEnt = Mathf.Abs(randExit._x - hospitalEnt._x) + Mathf.Abs(randExit._y - hospitalEnt._y);

        body.AddDest(backDisFromEnt < backDisFromExit ? hospitalEnt : pxHospital.PATH_EXIT[Random.Range(0, pxHospital.PATH_EXIT.Count)]);

        if (randExit != null)
        {
            body.AddDest(randExit);
        }

        body.IDLE_IS_DEATH = true;
    }
}
