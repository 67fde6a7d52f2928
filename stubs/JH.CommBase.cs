// Replacement for the JH.CommBase serial library, which no package registry serves. It holds only
// the members that this project calls. kernel32 is not here, so Win32Com does plain file I/O, with
// poll for the read timeout, on the file or device that the port name names in the working
// directory (on Linux a link to the serial device, or to the pseudo-terminal of stubs/controller.py).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace JH.CommBase
{
	/// <summary>
	/// Base class of a serial port user; a subclass overrides CommSettings.
	/// </summary>
	public class CommBase
	{
		/// <summary>
		/// Settings of a port.
		/// </summary>
		public class CommBaseSettings
		{
		}

		/// <summary>
		/// The settings that the port is opened with.
		/// </summary>
		protected virtual CommBaseSettings CommSettings()
		{
			return new CommBaseSettings();
		}
	}

	/// <summary>
	/// The serial port calls of kernel32, done on open files. A handle that is not open fails each call.
	/// </summary>
	public class Win32Com
	{
		/// <summary>
		/// Device control block: the line settings of a port.
		/// </summary>
		public struct DCB
		{
			public int BaudRate;
			public byte ByteSize;
			public byte Parity;
			public byte StopBits;
			public uint Flags;

			/// <summary>
			/// Packs the flow control switches into the flag bits; binary mode is always on.
			/// </summary>
			public void init(bool parity, bool outCts, bool outDsr, int dtr, bool inDsr, bool txContinue, bool xOut, bool xIn, int rts)
			{
				Flags = 1u | (parity ? 2u : 0) | (outCts ? 4u : 0) | (outDsr ? 8u : 0) | (uint) dtr << 4 | (inDsr ? 0x40u : 0)
					| (txContinue ? 0x80u : 0) | (xOut ? 0x100u : 0) | (xIn ? 0x200u : 0) | (uint) rts << 12;
			}
		}

		/// <summary>
		/// Read timeouts of a port, in milliseconds.
		/// </summary>
		public struct COMMTIMEOUTS
		{
			public uint ReadIntervalTimeout;
			public uint ReadTotalTimeoutMultiplier;
			public uint ReadTotalTimeoutConstant;
		}

		/// <summary>
		/// An open port and the settings kept with it.
		/// </summary>
		class Port
		{
			public FileStream Stream;
			public DCB State;
			public COMMTIMEOUTS Timeouts;
		}

		static readonly Dictionary<IntPtr, Port> ports = new Dictionary<IntPtr, Port>();
		static int lastHandle;

		/// <summary>
		/// The open port of a handle, or null.
		/// </summary>
		static Port Find(IntPtr handle)
		{
			Port port;
			ports.TryGetValue(handle, out port);
			return port;
		}

		/// <summary>
		/// Opens the named file; returns a new handle, or IntPtr(-1) when it can't.
		/// </summary>
		public static IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
			uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile)
		{
			// GENERIC_READ is bit 31 and GENERIC_WRITE bit 30; the disposition and share values match FileMode and FileShare.
			FileAccess access = (FileAccess) ((desiredAccess >> 31 & 1) | (desiredAccess >> 29 & 2));
			try
			{
				// A buffer size of 1 leaves the stream unbuffered, so each write reaches the port at once.
				FileStream stream = new FileStream(fileName, (FileMode) creationDisposition, access, (FileShare) shareMode, 1);
				IntPtr handle = new IntPtr(++lastHandle);
				ports[handle] = new Port { Stream = stream };
				return handle;
			}
			catch (Exception)
			{
				return new IntPtr(-1);
			}
		}

		/// <summary>
		/// Writes the first numberOfBytesToWrite bytes of buffer.
		/// </summary>
		public static bool WriteFile(IntPtr handle, byte[] buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten, IntPtr overlapped)
		{
			numberOfBytesWritten = 0;
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			try
			{
				port.Stream.Write(buffer, 0, (int) numberOfBytesToWrite);
				numberOfBytesWritten = numberOfBytesToWrite;
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// One file of a poll call.
		/// </summary>
		struct PollFd
		{
			public int Fd;
			public short Events;
			public short Revents;
		}

		[DllImport("libc")]
		static extern int poll(PollFd[] fds, uint count, int timeout);

		/// <summary>
		/// Waits for the first byte, no longer than the total timeout when one is set, and returns what
		/// has arrived, up to numberOfBytesToRead bytes; a timeout returns true with none.
		/// </summary>
		public static bool ReadFile(IntPtr handle, byte[] buffer, uint numberOfBytesToRead, out uint numberOfBytesRead, IntPtr overlapped)
		{
			numberOfBytesRead = 0;
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			uint total = port.Timeouts.ReadTotalTimeoutConstant + port.Timeouts.ReadTotalTimeoutMultiplier * numberOfBytesToRead;
			// 1 is POLLIN: data can be read.
			PollFd[] fds = { new PollFd { Fd = port.Stream.SafeFileHandle.DangerousGetHandle().ToInt32(), Events = 1 } };
			if (total > 0 && poll(fds, 1, (int) total) == 0)
			{
				return true;
			}
			try
			{
				numberOfBytesRead = (uint) port.Stream.Read(buffer, 0, (int) numberOfBytesToRead);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// Closes the port; false when the handle is not open.
		/// </summary>
		public static bool CloseHandle(IntPtr handle)
		{
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			ports.Remove(handle);
			port.Stream.Dispose();
			return true;
		}

		/// <summary>
		/// Reads the line settings kept with the port.
		/// </summary>
		public static bool GetCommState(IntPtr handle, ref DCB dcb)
		{
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			dcb = port.State;
			return true;
		}

		/// <summary>
		/// Keeps the line settings with the port.
		/// </summary>
		public static bool SetCommState(IntPtr handle, ref DCB dcb)
		{
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			port.State = dcb;
			return true;
		}

		/// <summary>
		/// Keeps the read timeouts with the port.
		/// </summary>
		public static bool SetCommTimeouts(IntPtr handle, ref COMMTIMEOUTS timeouts)
		{
			Port port = Find(handle);
			if (port == null)
			{
				return false;
			}
			port.Timeouts = timeouts;
			return true;
		}
	}
}
