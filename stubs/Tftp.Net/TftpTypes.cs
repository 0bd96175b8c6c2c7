// Stand-in for the Tftp.Net library (which no registry serves): the delegates, errors and progress
// that a TFTP transfer reports to its handlers (AudioDevice.RacksAndFileServer.cs).
using System.Net;

namespace Tftp.Net
{
    /// <summary>Raised by TftpServer for each read or write request; the handler starts or cancels the transfer.</summary>
    public delegate void TftpServerEventHandler(ITftpTransfer transfer, EndPoint client);

    /// <summary>Raised when a transfer has finished.</summary>
    public delegate void TftpEventHandler(ITftpTransfer transfer);

    /// <summary>Raised after each block that the other side has acknowledged or sent.</summary>
    public delegate void TftpProgressHandler(ITftpTransfer transfer, TftpTransferProgress progress);

    /// <summary>Raised when a transfer fails: an error packet from the other side, a timeout or a network error.</summary>
    public delegate void TftpErrorHandler(ITftpTransfer transfer, TftpTransferError error);

    /// <summary>Why a transfer failed.</summary>
    public class TftpTransferError
    {
        private readonly string description;

        internal TftpTransferError(string description)
        {
            this.description = description;
        }

        public override string ToString()
        {
            return description;
        }
    }

    /// <summary>A TFTP error packet (RFC 1350 opcode 5): sent to cancel a transfer, or received from the other side.</summary>
    public class TftpErrorPacket : TftpTransferError
    {
        public static readonly TftpErrorPacket FileNotFound = new TftpErrorPacket(1, "File not found");
        public static readonly TftpErrorPacket AccessViolation = new TftpErrorPacket(2, "Access violation");
        public static readonly TftpErrorPacket FileAlreadyExists = new TftpErrorPacket(6, "File already exists");

        internal readonly ushort ErrorCode;

        public string ErrorMessage { get; private set; }

        internal TftpErrorPacket(ushort errorCode, string errorMessage)
            : base("TFTP error " + errorCode + ": " + errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>How far a transfer has come; TotalBytes is -1 while the size is not known (a write request).</summary>
    public class TftpTransferProgress
    {
        private readonly long transferredBytes;
        private readonly long totalBytes;

        internal TftpTransferProgress(long transferredBytes, long totalBytes)
        {
            this.transferredBytes = transferredBytes;
            this.totalBytes = totalBytes;
        }

        public override string ToString()
        {
            return totalBytes < 0 ? transferredBytes + " bytes" : transferredBytes + "/" + totalBytes + " bytes";
        }
    }
}
