/*
 * Posts a LevelShowResult message, encrypted and wrapped as the client sends it, to a server
 * started on its own port, then reads the reply frame back. The frame has to echo the command with
 * status 1, and the seeded player, created without FinishedIntro set, must then have it set.
 */
using System.IO;
using System.Net.Http;
using Xunit;

// The encrypted race result (Message_Level's /level.lt body) as the game-server stand-in reads it.
public class ServerReadingTests
{
    [Fact]
    public void RaceResultCipherIsReadByTheServer()
    {
        TestEnv.Init();
        // The process id modulo 40 gives a port between 18950 and 18989, e.g. pid 1234 gives
        // 18984.
        int port = 18950 + System.Environment.ProcessId % 40;
        GameServer.Server server = new GameServer.Server(port, UnityEngine.Engine.ResourcesPath, Path.Combine(TestEnv.Scratch, "cipher.log"));
        server.Start();
        try
        {
            GameServer.Player player = server.SeedPlayer(new GameServer.Player { LoginId = "cipher1", PlayerId = "200001", Name = "C" });
            // The inner message holds the command id and the one int 4001; it is encrypted with
            // the game's key and IV and sent after the plain player id.
            ByteMessage inner = new ByteMessage(CmdConstant.LevelShowResult);
            inner.writeInt(4001);
            ByteMessage body = new ByteMessage();
            body.writeString(player.PlayerId);
            body.writeBigString(Encryption.Encrypt(inner.getData(), GameManager.encKey, GameManager.encIV));

            byte[] reply = new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + port + "/gameserver/level.lt", new ByteArrayContent(body.getData())).Result.Content.ReadAsByteArrayAsync().Result;

            ByteMessage frame = new ByteMessage(reply);
            // The reply frame is read as an int, the command id echoed back and a status byte, 1
            // meaning accepted.
            Assert.Equal(3, frame.readInt());
            Assert.Equal(CmdConstant.LevelShowResult, frame.readShort());
            Assert.Equal(1, frame.readByte());
            Assert.True(server.GetPlayer("cipher1").FinishedIntro);
        }
        finally { server.Stop(); }
    }
}
