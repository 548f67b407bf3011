/*
 * Sends byte packets to the phone through a Presenter, one at a time, on a background thread.
 * write only queues a packet; the worker thread hands each packet to writeToPhone. writeToPhone
 * puts a two-byte length field in front, splits packets longer than Constants.MAX_SEND_PACKET_SIZE
 * into chunks, and after each chunk blocks until writeAck is set. writeAck is set by signal when
 * an acknowledgement arrives, by phoneOutOfRange and by Dispose. writeAck is static, so each new
 * Write replaces the handle that signal and the queue's Dispose use.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace SyvaRel
{
    public class Write
    {
        /// <summary>
        /// Static, so writeToPhone calls from every Write instance send one packet at a time.
        /// </summary>
        static object locker = new object();
        private Presenter myPresenter = null;
        public static AutoResetEvent writeAck = null;
        private ProducerConsumerQueue worker = null;
        private bool loop = false;

        public Write(Presenter pre)
        {
            myPresenter = pre;
            writeAck = new AutoResetEvent(false);
            worker = new ProducerConsumerQueue(this);
        }

        public void signal()
        {
            myPresenter.incWriteAck();
            writeAck.Set();
        }

        public void disconnect()
        {
            // Drops every packet the worker has not yet taken; a packet already being sent carries
            // on.
            worker.Disconnect();
        }

        /// <summary>
        /// Marks the phone unreachable and releases a waiting ack, so a split packet stops after
        /// its current chunk.
        /// </summary>
        public void phoneOutOfRange()
        {
            worker.OutOfRange = true;
            writeAck.Set();
        }

        public void kill()
        {
            worker.Dispose();
        }

        /// <summary>
        /// Returns true as soon as the packet is queued, before anything is sent.
        /// </summary>
        public bool write(byte[] packet)
        {
            worker.EnqueueTask(packet);

            return true;
        }

        private void writeToPhone(byte[] packet)
        {
            lock (locker)
            {
                // Cleared before sending so an earlier out-of-range report, and the release it
                // left, does not cancel this packet.
                worker.OutOfRange = false;
                writeAck.Reset();
                // With a limit of 100, a 250-byte packet leaves iterations at 3 (250, 150, 50) and
                // is sent as chunks of 100, 100 and 50 bytes, each in a buffer two bytes longer. A
                // 200-byte packet gives 2 chunks, and a packet of exactly 100 bytes takes the
                // single-send branch.
                if (packet.Length > Constants.MAX_SEND_PACKET_SIZE)
                {
                    int count = packet.Length;
                    int iterations = 1;
                    while (count > Constants.MAX_SEND_PACKET_SIZE)
                    {
                        iterations++;
                        count -= Constants.MAX_SEND_PACKET_SIZE;
                    }
                    count = 0;
                    for (int i = 0; i < iterations; i++)
                    {
                        Byte[] nextPack;
                        int nextLength;
                        if ((packet.Length - count) >= Constants.MAX_SEND_PACKET_SIZE)
                        {
                            nextPack = new byte[Constants.MAX_SEND_PACKET_SIZE + 2];
                            nextLength = Constants.MAX_SEND_PACKET_SIZE;
                            count += Constants.MAX_SEND_PACKET_SIZE;
                            Common.setLengthAtPos(nextPack, 0, Constants.MAX_SEND_PACKET_SIZE);
                        }
                        else
                        {
                            nextPack = new byte[packet.Length - count + 2];
                            nextLength = packet.Length - count;
                            count += (packet.Length - count);
                            Common.setLengthAtPos(nextPack, 0, nextLength);
                        }

                        // Chunk i starts at i * MAX_SEND_PACKET_SIZE in packet and is placed after
                        // the two length bytes.
                        Common.copyByteVector(ref nextPack, packet, nextLength, 2, i * Constants.MAX_SEND_PACKET_SIZE);

                        myPresenter.incWrite();
                        myPresenter.write(nextPack);
                        // Blocks until signal, phoneOutOfRange or Dispose sets writeAck; the Reset
                        // above drops any set left over from before this packet.
                        writeAck.WaitOne();

                        if (worker.OutOfRange)
                        {
                            // don't bother trying to send the rest of the packet
                            return;
                        }

                    }

                }
                else
                {
                    // Single chunk: the length prefix followed by the whole packet. After its one
                    // ack wait there is nothing left to send, so OutOfRange is not checked.
                    Byte[] nextPack = new byte[packet.Length + 2];
                    Common.setLengthAtPos(nextPack, 0, packet.Length);
                    Common.copyByteVector(ref nextPack, packet, packet.Length, 2, 0);
                    myPresenter.incWrite();
                    myPresenter.write(nextPack);
                    writeAck.WaitOne();
                }
            }
        }

        class ProducerConsumerQueue : IDisposable
        {
            Thread worker;
            Write r;
            public bool OutOfRange = false;
            bool disconnectDetected = false;
            EventWaitHandle wh = new AutoResetEvent(false);
            object locker = new object();
            Queue<byte[]> tasks = new Queue<byte[]>();
            public ProducerConsumerQueue(Write r)
            {
                this.r = r;
                worker = new Thread(Work);
                disconnectDetected = false;
                OutOfRange = false;
                worker.Start();
            }
            public void EnqueueTask(byte[] task)
            {
                lock (locker)
                {
                    // A non-null packet whose first two bytes are both zero marks a disconnect;
                    // the flag stays set until Disconnect clears it.
                    if ((!disconnectDetected) && (task != null) && isDisconnect(task))
                    {
                        disconnectDetected = true;
                    }
                    tasks.Enqueue(task);
                    wh.Set();
                }
            }
            public void Dispose()
            {
                // Releases a chunk wait that is in progress, so a split packet being sent stops
                // early.
                OutOfRange = true;
                Write.writeAck.Set();
                // A null task makes Work leave its loop. Join then waits for that thread to finish
                // before the wait handle is closed. Packets still queued wait for acks that a phone
                // which no longer answers never sends, so the worker is released until it is done.
                EnqueueTask(null);
                while (!worker.Join(100))
                    Write.writeAck.Set();
                wh.Close();
            }
            public void Disconnect()
            {
                lock (locker)
                {
                    tasks.Clear();
                    disconnectDetected = false;
                }
            }
            void Work()
            {
                while (true)
                {
                    byte[] task = null;
                    lock (locker)
                    {
                        if (tasks.Count > 0)
                        {
                            // null is Dispose's stop marker; breaking here leaves any later
                            // packets unsent.
                            task = tasks.Dequeue();
                            if (task == null) break;
                        }
                    }
                    if (task != null)
                    {
                        // Called outside the queue lock, so EnqueueTask keeps accepting packets
                        // while this thread waits for acks.
                        r.writeToPhone(task);
                    }
                    else
                    {
                        // If a Set happens after the empty check, the AutoResetEvent stays
                        // signalled, so a packet queued then is still picked up.
                        wh.WaitOne();
                    }
                }
            }

            private bool isDisconnect(byte[] packet)
            {
                if(packet.Length >= 2)
                {
                    if(packet[0] == 0)
                    {
                        if (packet[1] == 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

    }

}
