using IxroNix.Communication.Other;
using StandIn;
using System;
using Xunit;
using Result = IxroNix.Communication.Other.AoiSocket.ResultType;

namespace IxroNix.Communication.Tests
{
    public sealed class AoiTests : IDisposable
    {
        private readonly AoiStation _station = new AoiStation();
        private readonly AoiSocket _aoi;

        public AoiTests()
        {
            // En starts true so commands are sent, yet no connection exists until Tcp_Client or
            // Run is called, as ConnectsAndCloses expects.
            _aoi = new AoiSocket("Tests", "127.0.0.1", _station.Port) { En = true };
        }

        public void Dispose()
        {
            _aoi.Close();
            _station.Dispose();
        }

        private Result ProcessData(string recipe) =>
            _aoi.ProcessData("Left", "L1", "S1", "P-1", "PR", recipe, "T", "1", "2", "3", 4, "D");

        /// <summary>
        /// The station is expected to record this panel id as AB1234.
        /// </summary>
        private Result Start(int pt) =>
            _aoi.ImageGetStart(pt, 1, "AB_12-3 4", 100, 1, 50, 3, "WO", "10", "OP", "F", "PR");

        [Fact]
        public void ConnectsAndCloses()
        {
            Assert.False(_aoi.Connected());
            Assert.True(_aoi.Tcp_Client());
            Assert.True(_aoi.Connected());
            _aoi.Close();
            Assert.False(_aoi.Connected());
        }

        [Fact]
        public void CommandsAreAnsweredByTheStation()
        {
            Assert.True(_aoi.Tcp_Client());
            Assert.Equal(Result.OK, _aoi.ProductChange("Glass7"));
            Assert.Equal("Glass7", _station.Product);
            Assert.Equal(Result.OK, ProcessData("R1"));
            // A comma in a field adds a field on the wire, which the station refuses.
            Assert.Equal(Result.ERR, ProcessData("R,1"));

            Assert.Equal(Result.OK, Start(1));
            Assert.Equal("AB1234", _station.LastPanelId);
            // A second start on the same point before ImageGetEnd is answered Busy, and GetResult
            // then reports DOING until the end comes.
            Assert.Equal(Result.Busy, Start(1));
            Assert.Equal("DOING\r\n", _aoi.GetResult(1));
            Assert.Equal(Result.OK, _aoi.ImageGetEnd(1));
            Assert.Equal("ResultGet,OK,1,1,0\r\n", _aoi.GetResult(1));
        }

        [Fact]
        public void AnNGAnswerComesBackAsNG()
        {
            Assert.True(_aoi.Tcp_Client());
            _station.AnswersNG = true;
            Assert.Equal(Result.NG, _aoi.ProductChange("Glass7"));
        }

        [Fact]
        public void DisabledOrUnconnectedCommandsDoNotReachTheStation()
        {
            // Without Tcp_Client, ProductChange gives NG while ProcessData, ImageGetEnd and
            // GetResult give ERR.
            Assert.Equal(Result.NG, _aoi.ProductChange("Glass7"));
            Assert.Equal(Result.ERR, ProcessData("R1"));
            Assert.Equal(Result.ERR, _aoi.ImageGetEnd(1));
            Assert.Equal("ERR", _aoi.GetResult(1));

            _aoi.En = false;
            Assert.Equal(Result.No_Use, _aoi.ProductChange("Glass7"));
            Assert.Equal(Result.No_Use, Start(1));
            Assert.Equal("No_Use", _aoi.GetResult(1));
            Assert.Null(_station.Product);
        }

        [Fact]
        public void RunConnectsThenSendsTheHeartbeat()
        {
            _aoi.Run();
            // Run connects in the background, so the test waits up to 3 s for the connection and
            // then up to 8 s for a heartbeat.
            Line.WaitUntil(() => _aoi.Connected(), 3000);
            Line.WaitUntil(() => _station.Heartbeats > 0, 8000);
            _aoi.En = false;
        }
    }
}
