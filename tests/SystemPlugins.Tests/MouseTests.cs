using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace SystemPlugins.Tests
{
    /// <summary>
    /// The pointer of the virtual display moves, so these run one after the other (one class).
    /// </summary>
    public class MouseTests
    {
        private const int MoveRight = 3;
        private const int MoveDown = 1;

        private static Host LoadMouse(string controlMode, string stepSize, string enableDelay, string acceleration)
        {
            Host host = new Host();
            host.Set(20003, "ControlMode", controlMode);
            host.Set(20003, "CursorStepSize", stepSize);
            host.Set(20003, "AccelEnableDelay", enableDelay);
            host.Set(20003, "CursorAcceleration", acceleration);
            host.Load();
            return host;
        }

        private static void Press(Host host, int commandID, RemoteProfileEventType eventType)
        {
            host.Manager.RunCommand(new PluginCommand(20003, commandID, PluginType.System, CommandType.Standard, ContextMenuCommandType.Undefined), eventType);
        }

        [Fact]
        public void AHeldPhoneKeyMovesThePointerByTheStepSizeAndAcceleratesUntilItIsReleased()
        {
            using (Host host = LoadMouse("MobilePhone", "3", "2", "100"))
            {
                Cursor.Position = new Point(100, 100);
                List<int> xs = new List<int>();

                Press(host, MoveRight, RemoteProfileEventType.Key);
                Host.WaitUntil(() =>
                {
                    int x = Cursor.Position.X;
                    if (x != 100 && !xs.Contains(x))
                        xs.Add(x);
                    return x >= 121;
                });
                Press(host, MoveRight, RemoteProfileEventType.KeyReleased);
                Host.WaitUntil(() =>
                {
                    int x = Cursor.Position.X;
                    Thread.Sleep(150);
                    return Cursor.Position.X == x;
                });

                // steps of 3, 3, then 3 more each step: every position seen lies on that path
                Assert.Subset(new HashSet<int> { 103, 106, 112, 121, 133, 148 }, new HashSet<int>(xs));
                Assert.InRange(Cursor.Position.X, 121, 300);
                Assert.Equal(100, Cursor.Position.Y);
            }
        }

        [Fact]
        public void EachIRPressIsOneStepAndItsRepeatsAccelerateUntilAPause()
        {
            using (Host host = LoadMouse("IR", "2", "1", "50"))
            {
                Cursor.Position = new Point(300, 300);
                List<int> ys = new List<int>();

                for (int press = 0; press < 4; press++)
                {
                    if (press == 3)
                        Thread.Sleep(400);
                    int before = Cursor.Position.Y;
                    Press(host, MoveDown, RemoteProfileEventType.Key);
                    Host.WaitUntil(() => Cursor.Position.Y != before);
                    ys.Add(Cursor.Position.Y);
                }

                Assert.Equal(new[] { 302, 305, 309, 311 }, ys);
            }
        }
    }
}
