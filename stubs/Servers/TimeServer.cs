// Stand-in for the game's time server ("https://gameserver.example/cloudcode/gettime", TimeManagerMediator): answers
// the present UTC time as a JSON date, read from the world's clock (the device clock stand-in, which moves on with the
// frames).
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
