// Stand-in for the game's time server ("https://gameserver.example/cloudcode/gettime", TimeManagerMediator): answers
// the present UTC time as a JSON date, read from this machine's clock.
using System;
using System.Text;
using Newtonsoft.Json;

public class TimeServer : IServer
{
	public int Answer(string address, string path, byte[] body, out byte[] answer) {
		answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(DateTime.UtcNow));
		return 200;
	}
}
