/*
 * Rebuilds the hospital map from the saved build choices. It looks up the corridor, road, lawn and
 * gate by their saved ids and writes their images into numbered tile slots. It then sets the
 * grass, places every grid decoration, applies the batch once and plays the saved background
 * music.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class BuildCmd : SimpleCommand{
	public override void Execute(INotification notification){
		SaveDataProxy sdp = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		BuildVO bv = sdp.m_allSavedata.m_buildVO;
		HospitalProxy pxHospital = (Facade.RetrieveProxy("proxy_hospital") as HospitalProxy);

		// Each image set is indexed directly, so the corridor needs at least one image, the road
		// two and the lawn ten.
		pxHospital.TILE_MAP.ChangeTile(1, bv.GetCorridorById(bv.m_corridor).m_imageSet[0]);

		pxHospital.TILE_MAP.ChangeTile(2, bv.GetRoadById(bv.m_road).m_imageSet[0]);
		pxHospital.TILE_MAP.ChangeTile(3, bv.GetRoadById(bv.m_road).m_imageSet[1]);

		pxHospital.TILE_MAP.ChangeTile(4, bv.GetLawnById(bv.m_lawn).m_imageSet[0]);
		pxHospital.TILE_MAP.ChangeTile(5, bv.GetLawnById(bv.m_lawn).m_imageSet[1]);
		// Lawn images go to tile slots in a fixed, non-sequential order: index 2 to slot 7, 3 to
		// 6, 6 to 13, 7 to 11, 8 to 10 and 9 to 12.
		pxHospital.TILE_MAP.ChangeTile(7, bv.GetLawnById(bv.m_lawn).m_imageSet[2]);
		pxHospital.TILE_MAP.ChangeTile(6, bv.GetLawnById(bv.m_lawn).m_imageSet[3]);
		pxHospital.TILE_MAP.ChangeTile(8, bv.GetLawnById(bv.m_lawn).m_imageSet[4]);
		pxHospital.TILE_MAP.ChangeTile(9, bv.GetLawnById(bv.m_lawn).m_imageSet[5]);
		pxHospital.TILE_MAP.ChangeTile(13, bv.GetLawnById(bv.m_lawn).m_imageSet[6]);
		pxHospital.TILE_MAP.ChangeTile(11, bv.GetLawnById(bv.m_lawn).m_imageSet[7]);
		pxHospital.TILE_MAP.ChangeTile(10, bv.GetLawnById(bv.m_lawn).m_imageSet[8]);
		pxHospital.TILE_MAP.ChangeTile(12, bv.GetLawnById(bv.m_lawn).m_imageSet[9]);
		// Grass reuses the first two lawn images together with the saved lawn density.
		pxHospital.TILE_MAP.ChangeGrass(bv.GetLawnById(bv.m_lawn).m_imageSet[0], bv.GetLawnById(bv.m_lawn).m_imageSet[1], bv.lawnDensity);

		//gate
		pxHospital.TILE_MAP.ChangeGate(bv.GetGateById(bv.m_gate).m_prefabName);

		foreach(GridItemVO item in bv.m_item){
			// A null decoration name is passed as an empty string rather than being skipped.
			if(item.name != null){
				pxHospital.TILE_MAP.SetDecoration(item.x, item.y, item.name);
			}else{
				pxHospital.TILE_MAP.SetDecoration(item.x, item.y, string.Empty);
			}
		}

		// Called once, after every tile, grass, gate and decoration change above.
		pxHospital.TILE_MAP.ApplyBatchMap();

		AudioMgr.SharedInstance.PlayMusic(bv.m_bgm);
	}
}
