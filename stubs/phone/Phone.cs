// Stand-in for the phone half of the remote control: a console program that connects to the PC
// program over TCP, speaks its protocol, prints in words each packet the PC sends, saves each
// picture as a numbered .jpg and sends the packet that each typed command names.
// Usage: phone HOST PORT [VERSION] [w,h,wMax,hMax,wSmall,hSmall]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SyvaRel.PhoneStandIn
{
    public class Phone
    {
        private static readonly string[] COMMAND_NAMES = { "DISCONNECT", "MENU", "SORTED_MENU", "DIALOG", "TITLE_DIALOG", "IMAGE", "TEXT", "TEXT_INPUT", "PERCENT_INPUT", "PROGRESS", "VIBRATE", "ALIVE", "VERSION" };
        // Phone -> PC commands, by the word typed for them
        private static readonly Dictionary<string, byte> COMMANDS = new Dictionary<string, byte> {
            { "apps", 1 }, { "pick", 2 }, { "pickn", 3 }, { "key", 4 }, { "release", 5 }, { "int", 6 },
            { "back", 7 }, { "next", 9 }, { "text", 10 }, { "bye", 15 } };
        private static readonly Dictionary<string, byte> MOUSE_COMMANDS = new Dictionary<string, byte> {
            { "key", 1 }, { "shown", 2 }, { "unload", 3 }, { "release", 4 }, { "text", 5 }, { "clear", 6 },
            { "update", 11 }, { "start", 12 }, { "r", 13 } };
        private const byte PACK_CANSHOWIMAGE = 11;
        private const byte PACK_SCREENPROPERTY = 12;
        private const byte PACK_RSP_ALIVE = 13;
        private const byte PACK_RSP_VERSION = 14;
        private const byte PACK_RSP_ACK = 16;

        public string Version = "40";
        public string ScreenSizes = "176,208,240,320,120,90";
        public string PictureFolder = ".";
        public volatile bool Silent = false;
        private Action<string> output;
        private TcpClient client;
        private NetworkStream stream;
        private int pictures = 0;
        private object writeLock = new object();

        public Phone(Action<string> output)
        {
            this.output = output;
        }

        public static void Main(string[] args)
        {
            Phone phone = new Phone(Console.WriteLine);
            if (args.Length > 2)
                phone.Version = args[2];
            if (args.Length > 3)
                phone.ScreenSizes = args[3];
            phone.Connect(args[0], int.Parse(args[1]));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (!phone.Command(line))
                    Console.WriteLine("? apps | pick NAME | pickn N | key K | release K | int N | text S | back | next | bye | mouse start|key CODE|release|text S|clear|unload|shown|update|r | silent | quit");
            }
            phone.Close();
        }

        public void Connect(string host, int port)
        {
            client = new TcpClient(host, port);
            stream = client.GetStream();
            send(0, PACK_SCREENPROPERTY, Encoding.ASCII.GetBytes(ScreenSizes));
            send(0, PACK_CANSHOWIMAGE, Encoding.ASCII.GetBytes("1"));
            Thread reader = new Thread(read);
            reader.IsBackground = true;
            reader.Start();
        }

        public void Close()
        {
            try
            {
                client.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            client.Close();
        }

        /// <summary>
        /// Sends the packet a typed command names; false when the command is unknown.
        /// </summary>
        public bool Command(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1] : "";
            if (words[0] == "silent")
            {
                Silent = true;
                return true;
            }
            if (words[0] == "mouse")
            {
                string[] mouse = argument.Split(new char[] { ' ' }, 2);
                byte command;
                if (!MOUSE_COMMANDS.TryGetValue(mouse[0], out command))
                    return false;
                byte[] payload = new byte[0];
                if (command == 1)
                    payload = new byte[] { byte.Parse(mouse[1]), 0 };
                else if (command == 5)
                    payload = Encoding.GetEncoding("iso-8859-1").GetBytes(mouse[1]);
                send(1, command, payload);
                return true;
            }
            byte code;
            if (!COMMANDS.TryGetValue(words[0], out code))
                return false;
            send(0, code, Encoding.GetEncoding("iso-8859-1").GetBytes(argument));
            return true;
        }

        private void send(byte type, byte command, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 6];
            frame[0] = (byte)((payload.Length + 4) >> 8);
            frame[1] = (byte)(payload.Length + 4);
            frame[2] = type;
            frame[3] = command;
            frame[4] = (byte)(payload.Length >> 8);
            frame[5] = (byte)payload.Length;
            payload.CopyTo(frame, 6);
            lock (writeLock)
                stream.Write(frame, 0, frame.Length);
        }

        private bool readFully(byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                    return false;
                done += n;
            }
            return true;
        }

        /// <summary>
        /// Reads frames, acks each, joins the frames of a packet and answers or prints it.
        /// </summary>
        private void read()
        {
            MemoryStream packet = new MemoryStream();
            byte[] head = new byte[2];
            try
            {
                while (readFully(head))
                {
                    byte[] frame = new byte[(head[0] << 8) | head[1]];
                    if (!readFully(frame))
                        break;
                    if (!Silent)
                        send(0, PACK_RSP_ACK, new byte[0]);
                    packet.Write(frame, 0, frame.Length);
                    byte[] p = packet.ToArray();
                    if (p.Length < 4 || p.Length < 4 + ((p[2] << 8) | p[3]))
                        continue;
                    packet.SetLength(0);
                    if (!Silent && p[0] == 0 && p[1] == 12)
                        send(0, PACK_RSP_VERSION, Encoding.ASCII.GetBytes(Version));
                    else if (!Silent && p[0] == 0 && p[1] == 11)
                        send(0, PACK_RSP_ALIVE, new byte[0]);
                    output(describe(p));
                    if (p[0] == 0 && p[1] == 0)
                        break;
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            output("closed");
        }

        /// <summary>
        /// A packet in words: its command name and its fields, a picture as the file it is saved in.
        /// </summary>
        private string describe(byte[] p)
        {
            if (p[0] == 1)
                return p[1] == 2 ? "MOUSE_PICTURE " + savePicture(p, 6) : "MOUSE " + p[1];
            StringBuilder words = new StringBuilder(p[1] < COMMAND_NAMES.Length ? COMMAND_NAMES[p[1]] : "COMMAND " + p[1]);
            int pos = 4;
            while (pos + 2 <= p.Length)
            {
                int length = (p[pos] << 8) | p[pos + 1];
                if (p[1] == 5 && pos + 2 + length == p.Length)
                    words.Append(" " + savePicture(p, pos + 2));
                else
                    words.Append(" \"" + Encoding.UTF8.GetString(p, pos + 2, length) + "\"");
                pos += 2 + length;
            }
            return words.ToString();
        }

        private string savePicture(byte[] p, int start)
        {
            pictures++;
            string file = Path.Combine(PictureFolder, "picture" + pictures + ".jpg");
            byte[] jpeg = new byte[p.Length - start];
            Array.Copy(p, start, jpeg, 0, jpeg.Length);
            File.WriteAllBytes(file, jpeg);
            using (Bitmap picture = new Bitmap(new MemoryStream(jpeg)))
                return file + " " + picture.Width + "x" + picture.Height;
        }
    }
}
