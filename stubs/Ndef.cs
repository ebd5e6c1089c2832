// Replacement for NdefLibrary.Ndef (not served here): NDEF messages and records with real record framing,
// and the NFC Forum URI record written with identifier code 0 followed by the URI's UTF-8.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NdefLibrary.Ndef
{
    public class NdefRecord
    {
        public const byte TypeNameFormatWellKnown = 1;

        public byte TypeNameFormat { get; set; }
        public byte[] Type { get; set; } = Array.Empty<byte>();
        public byte[] Id { get; set; } = Array.Empty<byte>();
        public byte[] Payload { get; set; } = Array.Empty<byte>();
    }

    public class NdefUriRecord : NdefRecord
    {
        public NdefUriRecord()
        {
            TypeNameFormat = TypeNameFormatWellKnown;
            Type = new[] { (byte) 'U' };
        }

        public string Uri
        {
            // Skips the identifier code byte without expanding it, so a record written with a
            // nonzero code reads back without its prefix; NdefLibrary expands that prefix.
            get => Encoding.UTF8.GetString(Payload, 1, Payload.Length - 1);
            set
            {
                var uri = Encoding.UTF8.GetBytes(value);
                Payload = new byte[uri.Length + 1];
                uri.CopyTo(Payload, 1);
            }
        }
    }

    public class NdefMessage : List<NdefRecord>
    {
        private const byte MessageBegin = 0x80, MessageEnd = 0x40, Chunked = 0x20, ShortRecord = 0x10, IdPresent = 0x08;

        public static NdefMessage FromByteArray(byte[] data)
        {
            var message = new NdefMessage();
            var position = 0;
            byte header;
            do
            {
                header = data[position++];
                if ((header & Chunked) != 0)
                    throw new NotSupportedException("Chunked NDEF records are not supported.");
                int typeLength = data[position++];
                var payloadLength = (header & ShortRecord) != 0
                    ? data[position++]
                    : (data[position++] << 24) | (data[position++] << 16) | (data[position++] << 8) | data[position++];
                int idLength = (header & IdPresent) != 0 ? data[position++] : 0;
                byte[] Take(int count)
                {
                    var part = data.AsSpan(position, count).ToArray();
                    position += count;
                    return part;
                }

                var record = (header & 0x07) == NdefRecord.TypeNameFormatWellKnown && typeLength == 1 && data[position] == 'U' ? new NdefUriRecord() : new NdefRecord();
                record.TypeNameFormat = (byte) (header & 0x07);
                record.Type = Take(typeLength);
                record.Id = Take(idLength);
                record.Payload = Take(payloadLength);
                message.Add(record);
            } while ((header & MessageEnd) == 0);
            return message;
        }

        public byte[] ToByteArray()
        {
            var output = new MemoryStream();
            for (var i = 0; i < Count; i++)
            {
                var record = this[i];
                var isShort = record.Payload.Length < 256;
                output.WriteByte((byte) ((i == 0 ? MessageBegin : 0) | (i == Count - 1 ? MessageEnd : 0) |
                                         (isShort ? ShortRecord : 0) | (record.Id.Length > 0 ? IdPresent : 0) |
                                         record.TypeNameFormat));
                output.WriteByte((byte) record.Type.Length);
                if (isShort)
                    output.WriteByte((byte) record.Payload.Length);
                else
                    output.Write(new[] { (byte) (record.Payload.Length >> 24), (byte) (record.Payload.Length >> 16), (byte) (record.Payload.Length >> 8), (byte) record.Payload.Length });
                if (record.Id.Length > 0)
                    output.WriteByte((byte) record.Id.Length);
                output.Write(record.Type);
                output.Write(record.Id);
                output.Write(record.Payload);
            }
            return output.ToArray();
        }
    }
}
