using UnityEngine;
using System.IO.Ports;


/// <summary>
/// Reads raw bytes from a serial port; the port fields must be set before InitDevice runs.
/// </summary>
public class SerialsPortDevice:IGetDevieData
{
    public Parity parity;
    public string portName = "COM3";
    public int baudRate = 115200;
    public int dataBits = 8;
    public StopBits stopBits = StopBits.One;
    SerialPort sp = null;
    protected override bool InitDevice()
    {
        return OpenPort();
    }

    protected override bool ShootdownDevice()
    {
        return ClosePort();
    }

    protected override byte[] GetDevieceData()
    {
        // Up to 960 bytes are read, and only as many as Read reports are returned.
        byte[] bytes = new byte[960];
        int numBytes = 0;
        if (sp != null && sp.IsOpen)
        {
            // Read blocks for up to ReadTimeout (400 ms) and throws a TimeoutException if no data
            // comes in that time.
            numBytes = sp.Read(bytes, 0, bytes.Length);
            System.Array.Resize(ref bytes, numBytes);
        }
        else
        {
            return new byte[0];
        }
        return bytes;
    }
    private bool OpenPort()
    {
        bool ret = true;
        // Opening an open port again returns true and keeps it. A port that failed to open is
        // made anew.
        if (sp == null || !sp.IsOpen)
        {
            sp = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
            sp.ReadTimeout = 400;
            try
            {
                sp.Open();
            }
            catch (System.Exception ex)
            {
                ret = false;
               Debug.LogError(ex.Message);
            }
        }
        return ret;
    }
    private bool ClosePort()
    { 
        bool ret = true;
        try
        {
            sp.Close();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            ret = false;
        }
        // Cleared even when Close throws, so the next OpenPort makes a new port.
        sp = null;
        return ret;
    }
}
