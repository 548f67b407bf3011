using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace SyvaRel
{
    /// <summary>
    /// Starts the program: shows the main frame, waits for the phone on WIFI_PORT and moves frames
    /// between the phone and Logic. What the phone says reaches Logic on the UI thread as a main
    /// frame message, except an ack, which wakes Write at once on the reader thread because the UI
    /// thread may be busy while Write waits for it.
    /// </summary>
    public class Presenter
    {
        // Actions handed to application.execute
        public const int ACTION_KEY_PRESS = 1;
        public const int ACTION_KEY_RELEASE = 2;
        public const int ACTION_FIRE = 3;
        public const int ACTION_EXIT_KEYMAP = 4;

        public static string userDataPath;

        private Write myWrite;
        private Logic myLogic;
        private Form frame;
        private Label stateLabel;
        private TcpListener listener;
        private TcpClient phone = null;
        private System.Threading.Timer aliveTimer;
        // Frames written and acks received, shown by Logic.debug
        public int writeCount = 0;
        public int writeAckCount = 0;

        public Presenter(string[] args)
        {
            userDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Constants.PROGRAM_NAME);
            Directory.CreateDirectory(Path.Combine(userDataPath, "Profiles"));

            myWrite = new Write(this);
            myLogic = new Logic(this, new Settings(), myWrite);

            frame = new Form();
            frame.Text = Constants.PROGRAM_NAME;
            stateLabel = new Label();
            stateLabel.Dock = DockStyle.Fill;
            frame.Controls.Add(stateLabel);
            showState(null);
            frame.Load += new EventHandler(frameLoad);
            frame.FormClosed += new FormClosedEventHandler(frameClosed);
            aliveTimer = new System.Threading.Timer(new TimerCallback(aliveTimerCallback), null, Timeout.Infinite, Timeout.Infinite);

            Application.Run(frame);
        }

        private void frameLoad(object sender, EventArgs e)
        {
            // Started once the frame has a handle, so that messages can be posted to it.
            listener = new TcpListener(IPAddress.Any, Constants.WIFI_PORT);
            listener.Start();
            Thread listen = new Thread(new ThreadStart(listenForPhone));
            listen.IsBackground = true;
            listen.Start();
        }

        private void frameClosed(object sender, FormClosedEventArgs e)
        {
            aliveTimer.Dispose();
            if (myLogic.isConnected(null))
                myLogic.pcDisconnect();
            myWrite.kill();
            myLogic.kill();
            listener.Stop();
            dropPhone();
        }

        private void showState(string address)
        {
            if (address == null)
                stateLabel.Text = "Waiting for the phone on port " + Constants.WIFI_PORT;
            else
                stateLabel.Text = "Connected to " + address;
        }

        /// <summary>
        /// Serves one phone at a time: the next connection is taken once the last one has closed.
        /// </summary>
        private void listenForPhone()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                phone = client;
                post(Constants.MSG_UPDATE_PHONE, client.Client.RemoteEndPoint.ToString());
                readFrames(client.GetStream());
                phone = null;
                client.Close();
                post(Constants.MSG_UPDATE_PHONE, null);
            }
        }

        private void readFrames(NetworkStream stream)
        {
            byte[] head = new byte[2];
            try
            {
                while (readFully(stream, head))
                {
                    byte[] packet = new byte[(head[0] << 8) | head[1]];
                    if (!readFully(stream, packet))
                        return;
                    if (packet.Length > 1 && packet[0] == 0 && packet[1] == Constants.PACK_RSP_ACK)
                        myWrite.signal();
                    else
                        post(Constants.MSG_COM_PORT_DATA, packet);
                }
            }
            catch (Exception)
            {
                // The stream is lost or was closed by dropPhone.
            }
        }

        private static bool readFully(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        /// <summary>
        /// Closes the link to the phone; the reader thread, woken by the shutdown, then reports it
        /// gone.
        /// </summary>
        public void dropPhone()
        {
            TcpClient client = phone;
            if (client == null)
                return;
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
        /// Writes one frame to the phone. With no phone to ack it, Write is not kept waiting.
        /// </summary>
        public void write(byte[] frame)
        {
            TcpClient client = phone;
            try
            {
                if (client != null)
                {
                    client.GetStream().Write(frame, 0, frame.Length);
                    return;
                }
            }
            catch (Exception)
            {
            }
            Write.writeAck.Set();
        }

        public void incWrite()
        {
            Interlocked.Increment(ref writeCount);
        }

        public void incWriteAck()
        {
            Interlocked.Increment(ref writeAckCount);
        }

        /// <summary>
        /// Runs work on the UI thread.
        /// </summary>
        public void invoke(MethodInvoker work)
        {
            try
            {
                frame.BeginInvoke(work);
            }
            catch (Exception)
            {
                // The frame is closed: the program is ending.
            }
        }

        public void post(int msg, object data)
        {
            invoke(delegate { handleMessage(msg, data); });
        }

        private void aliveTimerCallback(object state)
        {
            post(Constants.MSG_ALIVE_TIMER, null);
        }

        private void handleMessage(int msg, object data)
        {
            switch (msg)
            {
                case Constants.MSG_COM_PORT_DATA:
                    myLogic.execute((byte[])data);
                    break;
                case Constants.MSG_UPDATE_PHONE:
                    showState((string)data);
                    if (data != null)
                    {
                        myLogic.connected();
                        aliveTimer.Change(Constants.RECONNECT_TIME, Constants.RECONNECT_TIME);
                    }
                    else
                    {
                        aliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        myLogic.disconnected();
                    }
                    break;
                case Constants.MSG_SCRIPT_TIMER:
                    myLogic.scriptTimerTick();
                    break;
                case Constants.MSG_ALIVE_TIMER:
                    myLogic.aliveCheck();
                    break;
                case Constants.MSG_PC_DISCONNECT:
                    myLogic.pcDisconnect();
                    break;
            }
        }
    }
}
