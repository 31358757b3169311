/*
 * Exercises standalone helpers directly, without starting a game: name joining and word masking,
 * base-62 codes and number parsing, short date strings, a random card stack, and the resource
 * cache that feeds the channel config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FoundationTests : Device
{
	[Fact]
	public void NameProxyMasksForbiddenWordsAndJoinsRandomNames() {
		NameProxy names = new NameProxy();
		// Line endings are trimmed from the lists, the second list's entry comes first in
		// "LiMing", and a forbidden word is masked with one star per character.
		names.SetNameData(new List<string> { "Ming\r\n" }, new List<string> { "Li\n" }, new List<string> { "bad" });

		Assert.Equal("LiMing", names.GetRandomName());
		Assert.Equal("Dr ***man", names.FilterString("Dr badman"));
		Assert.Equal("Dr Good", names.FilterString("Dr Good"));
	}

	[Fact]
	public void NumberConvertRoundTripsBase62WithPadding() {
		// Padded to length 8, the code starts with "A", yet it still decodes back to the same
		// number.
		string code = NumberConvert.ConvertTo62(1234567890L, 8);

		Assert.Equal(8, code.Length);
		Assert.StartsWith("A", code);
		Assert.Equal(1234567890m, NumberConvert.Convert62toNumber(code));
		Assert.Equal(12, NumberConvert.FindInt("lv12"));
		Assert.Equal(3.5f, NumberConvert.FindFloat("x3.5s"));
	}

	[Fact]
	public void ShortDateRoundTrips() {
		DateTime day = new DateTime(2026, 3, 9);
		Assert.Equal("20260309", ShortDate.Date2String(day));
		Assert.Equal(day, ShortDate.String2Date("20260309"));
	}

	[Fact]
	public void RandomCardStackDealsEachValueTimesPerRoundAndNeverRepeatsAcrossRounds() {
		RandomCardStack stack = new RandomCardStack(4, 2);
		int[] round = Enumerable.Range(0, 10).Select(i => stack.NextValue).ToArray();
		int last = round[9];

		// With arguments 4 and 2, each value from 0 to 4 appears twice in a round of ten, and the
		// eleventh value differs from the tenth.
		Assert.All(Enumerable.Range(0, 5), v => Assert.Equal(2, round.Count(x => x == v)));
		Assert.NotEqual(last, stack.NextValue);
	}

	[Fact]
	public void ResourceCacheLoadsTheChannelConfigThatGameChannelReads() {
		TextAsset config = ResourceCache.Load<TextAsset>("ChannelConfig");
		GameChannel.InitGameChannel();

		Assert.Contains("GameChannel", config.text);
		Assert.Same(config, ResourceCache.Load<TextAsset>("ChannelConfig"));
		Assert.False(string.IsNullOrEmpty(GameChannel.Channel));
		Assert.False(Player.QuitRequested);
	}
}
