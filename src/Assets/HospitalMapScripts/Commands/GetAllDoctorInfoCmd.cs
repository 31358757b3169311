/*
 * Builds the doctor catalogue on DoctorProxy once. When ALL_HIRED_UNHIRED_DOCTORS is null or
 * empty, it loads each recruit type's doctor group file from Settings, appends the special doctors
 * file, and stores the combined list. Otherwise it does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GetAllDoctorInfoCmd : SimpleCommand
{
	public override void Execute ( INotification notification )
	{
        DoctorProxy dp = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        if (dp.ALL_HIRED_UNHIRED_DOCTORS == null || dp.ALL_HIRED_UNHIRED_DOCTORS.Count == 0)
        {
            RecruitProxy rp = Facade.RetrieveProxy("proxy_recruit") as RecruitProxy;
            GameDataProxy gdp = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;

            List<DoctorVO> doctors = new List<DoctorVO>();
            // The list follows RECRUIT_TYPE order, and two types that name the same group file add
            // its doctors twice.
            foreach (HireTypeVO type in rp.RECRUIT_TYPE)
            {
                string fileName = type.m_doctorGroup;
                List<DoctorVO> group = gdp.LoadSettingFile("Settings/" + fileName, typeof(List<DoctorVO>)) as List<DoctorVO>;
                doctors.AddRange(group);
            }
            //special
            List<DoctorVO> specialDoctors = gdp.LoadSettingFile("Settings/DefaultDoctors_Sprcial", typeof(List<DoctorVO>)) as List<DoctorVO>;
            doctors.AddRange(specialDoctors);

            
            dp.ALL_HIRED_UNHIRED_DOCTORS = doctors;            
        }
    }
}
