/*
 * Checks that ExtProtocol.decode restores what encode produced, that getValue gives an empty
 * string for a missing key, and the messages thrown for blank and non-base64 input.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace MessageBeeper.Tests
{
	public class ExtProtocolTests : TestEnv
	{
		[Fact]
		public void RoundTripKeepsSeparatorsInKeysAndValues()
		{
			var map = new Dictionary<string, string>();
			// Both separators appear in the key and in the value, so they must survive the round
			// trip.
			map.Add("a:b;c", "x;y:z");
			map.Add("login", "archive");
			
			var decoded = ExtProtocol.decode(ExtProtocol.encode(map));
			
			Assert.Equal(map, decoded);
			Assert.Equal("", ExtProtocol.getValue(decoded, "missing"));
		}
		
		[Fact]
		public void EmptyAndBrokenInputGiveTheirMessages()
		{
			var empty = Assert.Throws<Exception>(() => ExtProtocol.decode("  "));
			Assert.Equal("Помилка отримання даних. Дані відсутні.", empty.Message);
			
			var broken = Assert.Throws<Exception>(() => ExtProtocol.decode("not base64!"));
			Assert.Equal("Помилка декодування даних", broken.Message);
		}
	}
}
