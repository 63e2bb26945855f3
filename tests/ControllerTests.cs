/*
 * Drives the controller code with packets built byte by byte: serial input goes through a
 * pseudo-terminal whose slave path the SerialsPortDevice opens, Bluetooth input through the
 * activity's packet queue, and the parser is called on raw buffers. Each device test wires a
 * TestBlue with five image buttons to the device and checks that a button turns red while pressed
 * and white again once released or a few frames later. Packet builds every buffer, so the header,
 * button and angle offsets it writes are the layout all these tests rely on.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A pseudo-terminal standing for the controller's serial line; the test writes to its master side.</summary>
sealed class PseudoTerminal : IDisposable
{
    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int open(string path, int flags);
    [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
    [DllImport("libc")] static extern int tcsetattr(int fd, int actions, byte[] termios);
    [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
    [DllImport("libc")] static extern int close(int fd);
    /// <summary>
    /// Both flags go to posix_openpt and to open, so the master and the slave are opened in the
    /// same read-write, no-controlling-terminal mode.
    /// </summary>
    const int ReadWrite = 2, NoControllingTerminal = 0x100;

    readonly int master, slave;
    public readonly string SlavePath;

    public PseudoTerminal()
    {
        // The order is required: the slave name from ptsname can only be opened once grantpt and
        // unlockpt have succeeded on the master.
        master = posix_openpt(ReadWrite | NoControllingTerminal);
        Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
        SlavePath = Marshal.PtrToStringAnsi(ptsname(master));
        slave = open(SlavePath, ReadWrite | NoControllingTerminal);
        // The buffer is larger than the native termios structure so tcgetattr has room to fill it;
        // cfmakeraw then turns off line editing, echo and newline translation, and action 0
        // applies this at once, so packet bytes reach the reader unchanged.
        var termios = new byte[256];
        tcgetattr(slave, termios);
        cfmakeraw(termios);
        tcsetattr(slave, 0, termios);
    }

    /// <summary>
    /// write returns a native-sized count, hence the IntPtr; a short write fails the test instead
    /// of leaving half a packet on the line.
    /// </summary>
    public void Write(byte[] data) => Assert.Equal(data.Length, (int)write(master, data, (IntPtr)data.Length));
    public void Dispose() { close(slave); close(master); }
}

public class ControllerTests : SceneTest
{
    /// <summary>
    /// Lays out a packet: two header bytes at header, the buttons byte at index 2, and yaw and
    /// pitch big-endian at header+10 and header+12; for yaw 1234 (0x04D2) those two bytes are 0x04
    /// and 0xD2, and for pitch -500 they are 0xFE and 0x0C.
    /// </summary>
    static byte[] Packet(int buttons, short yaw = 0, short pitch = 0, int length = 16, int header = 0)
    {
        var p = new byte[length];
        p[header] = 0x5F;
        p[header + 1] = 0x60;
        p[2] = (byte)buttons;
        p[header + 10] = (byte)(yaw >> 8);
        p[header + 11] = (byte)yaw;
        p[header + 12] = (byte)(pitch >> 8);
        p[header + 13] = (byte)pitch;
        return p;
    }

    static TestBlue TestBlueOn(GameObject go, IGetDevieData device)
    {
        var blue = go.AddComponent<TestBlue>();
        blue.DeviceData = device;
        (blue.BtnReset, blue.BtnReturn, blue.BtnConfirm, blue.BtnOnLeft, blue.BtnOnRight) =
            (ButtonWithImage("Reset"), ButtonWithImage("Return"), ButtonWithImage("Confirm"), ButtonWithImage("Left"), ButtonWithImage("Right"));
        return blue;
    }

    [Fact]
    public void SerialControllerPressesConfirmAndTurnsTestBlueToItsAngle()
    {
        using var terminal = new PseudoTerminal();
        // This packet is already waiting on the line when the port opens, ahead of the ones the
        // test reads back.
        terminal.Write(Packet(0));
        var go = Inactive("Controller");
        var device = go.AddComponent<SerialsPortDevice>();
        device.portName = terminal.SlavePath;
        var blue = TestBlueOn(go, device);
        go.SetActive(true);

        terminal.Write(Packet(DataParse.MaskConfirm, yaw: 1234));
        Frames(1);
        Assert.Equal(Color.red, blue.BtnConfirm.image.color);
        Assert.Equal(Color.white, blue.BtnReset.image.color);
        terminal.Write(Packet(0, yaw: 1234));
        Frames(1);
        Assert.Equal(Color.white, blue.BtnConfirm.image.color);
        // The device reports yaw as negated hundredths of a degree, and Unity gives the
        // transform's angle in 0..360, so -12.34 reads back as 347.66.
        Near(-12.34f, device.EularAngle.x);
        Near(360 - 12.34f, go.transform.eulerAngles.x);
        // A read of 20 bytes is not whole packets, so its pressed reset is not taken.
        terminal.Write(Packet(DataParse.MaskReset, length: 20));
        Frames(1);
        Assert.Equal(Color.white, blue.BtnReset.image.color);
        go.SetActive(false);
    }

    class SerialProbe : SerialsPortDevice
    {
        /// <summary>
        /// Exposes the protected InitDevice so that a second open can be attempted after the one
        /// made on activation.
        /// </summary>
        public bool Open() => InitDevice();
    }

    [Fact]
    public void APortThatFailedToOpenIsNotReportedOpenOnTheNextTry()
    {
        var go = Inactive("Controller");
        var device = go.AddComponent<SerialProbe>();
        device.portName = "/dev/vrplayer-no-such-port";
        // Activation makes the first open attempt, and that attempt logs the failing port path.
        Assert.Contains("no-such-port", Logged(() => go.SetActive(true)));
        Assert.False(device.Open());
    }

    [Fact]
    public void BluetoothControllerRetriesEachSecondUntilConnectedAndFlashesLeft()
    {
        Activity.bluetoothConnected = false;
        var go = Inactive("Controller");
        var device = go.AddComponent<BlueToothDevice>();
        var blue = TestBlueOn(go, device);
        // Over the 31 frames of one poll period, the test expects exactly two connection attempts
        // while the activity reports no connection.
        string log = Logged(() => { go.SetActive(true); Frames(31); });
        Assert.Equal(2, Regex.Matches(log, "Connect Try").Count);
        Assert.DoesNotContain("Connect OK", log);

        Activity.bluetoothConnected = true;
        Assert.Contains("Connect OK", Logged(() => Frames(31)));
        Activity.bluetoothPackets.Enqueue(Packet(DataParse.MaskLeft));
        Frames(1);
        Assert.Equal(Color.red, blue.BtnOnLeft.image.color);
        Assert.Equal(Color.white, blue.BtnOnRight.image.color);
        // The left button stays lit only for the frame that carried the packet and is back to
        // white ten frames later, with no release packet sent.
        Frames(10);
        Assert.Equal(Color.white, blue.BtnOnLeft.image.color);
        go.SetActive(false);
        // Deactivating the device disconnects it from the activity.
        Assert.False(Activity.bluetoothConnected);
    }

    [Fact]
    public void ReadsOfAWrongLengthAreSkippedAndAHeldButtonFiresOnce()
    {
        Activity.bluetoothConnected = true;
        var device = new GameObject("Controller").AddComponent<BlueToothDevice>();
        int downs = 0, ups = 0;
        device.OnReturnDown += () => downs++;
        device.OnReturnUp += () => ups++;
        // The 20-byte packet is skipped whole, so its yaw of 100 never reaches the angle; the two
        // back packets in a row count as one press, and the empty packet after them counts as its
        // release.
        foreach (var packet in new[] { Packet(DataParse.MaskBack, yaw: 100, length: 20), Packet(DataParse.MaskBack), Packet(DataParse.MaskBack), Packet(0) })
        {
            Activity.bluetoothPackets.Enqueue(packet);
            Frames(1);
        }
        Assert.Equal((1, 1), (downs, ups));
        Assert.Equal(0, device.EularAngle.x);
        Assert.False(device.IReturnPressdown());
    }

    [Fact]
    public void ParserFindsTheHeaderReadsNegatedHundredthsAndTellsLeftFromRight()
    {
        var parse = new ImpDataParse();
        // The header is found at 3 in a 32-byte buffer; an all-zero buffer has no header and gives
        // -1.
        Assert.Equal(3, parse.FindHead(Packet(0, length: 32, header: 3)));
        Assert.Equal(-1, parse.FindHead(new byte[16]));

        // The header position 3 and the offset 10 match where Packet put the angles: yaw 1234
        // comes back as -12.34 and pitch -500 as 5.
        Vector3 angle = parse.GetEularAngle(Packet(0, yaw: 1234, pitch: -500, length: 32, header: 3), 3, 10);
        Assert.Equal((-12.34f, 5f, 0f), (angle.x, angle.y, angle.z));

        // A buttons byte of 0x0C counts as left and not right, and 0x08 as right only; GetState at
        // index 2 maps 0xC0 to reset and 0x28 to back.
        byte[] left = Packet(0x0C), right = Packet(0x08);
        Assert.Equal((true, false), (parse.IsState(left, DataParse.MaskLeft), parse.IsState(left, DataParse.MaskRight)));
        Assert.Equal((false, true), (parse.IsState(right, DataParse.MaskLeft), parse.IsState(right, DataParse.MaskRight)));
        Assert.Equal(HandState.StateReset, parse.GetState(Packet(0xC0), 2));
        Assert.Equal(HandState.StateBack, parse.GetState(Packet(0x28), 2));
        Assert.Equal(HandState.StateRight, parse.GetState(right, 2));
    }
}
