/*
 * Reports whether the user granted webcam access, through Unity's
 * Application.HasUserAuthorization.
 */
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// 设备权限查询
	/// </summary>
	public static class Helper
	{
		// 用户是否允许使用摄像头
		public static bool HasCameraPermission()
		{
			return Application.HasUserAuthorization(UserAuthorization.WebCam);
		}
	}
}
