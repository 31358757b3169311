/*
 * Checks what a first start leaves behind, and that state changed in play survives a quit and a
 * second start. The first start should be first play, with the two gift doctors hired. The coins,
 * the hired doctors and each sickroom's status should come back the same after reloading, with
 * nothing logged in Errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartIsANewGameWithTheTwoGiftDoctors() {
		Assert.Empty(Errors);
		Assert.True(Proxy<BridgeProxy>("proxy_bridge").IS_FIRST_PLAY);
		// Sorting makes the check independent of the order in which the doctors were hired.
		Assert.Equal(new[] { "InitGiftDoctor1", "InitGiftDoctor2" }, Proxy<DoctorProxy>("proxy_doctor").HIRED_DOCTORS.OrderBy(d => d));
	}

	[Fact]
	public void ASaveMadeAtQuitIsLoadedBySecondStart() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		profile.UpdateCoin(1234);
		// The expected coin count is read back after UpdateCoin instead of being assumed from
		// 1234, so the test does not depend on whether the call adds or sets.
		double coins = profile.PROFILE_VO.m_coin;
		var doctors = Proxy<DoctorProxy>("proxy_doctor").HIRED_DOCTORS.OrderBy(d => d).ToList();
		// Each sickroom becomes one id-plus-status string, so the two lists compare by value and
		// in order.
		var rooms = Proxy<SickroomProxy>("proxy_sickroom").SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status).ToList();

		// The save is written at Quit, and the following Start must load it rather than begin a
		// new game.
		Quit();
		Start();

		Assert.False(Proxy<BridgeProxy>("proxy_bridge").IS_FIRST_PLAY);
		Assert.Equal(coins, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);
		Assert.Equal(doctors, Proxy<DoctorProxy>("proxy_doctor").HIRED_DOCTORS.OrderBy(d => d).ToList());
		Assert.Equal(rooms, Proxy<SickroomProxy>("proxy_sickroom").SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status).ToList());
		Assert.Empty(Errors);
	}
}
