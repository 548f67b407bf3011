/*
 * Holds four public values for a remote phone, an address, a device name, a service channel number
 * and a service name, each copied unchanged from the constructor.
 */
namespace SyvaRel
{
    public class RemotePhone
    {
        public string btAddr;
        public string deviceName;
        public int serviceChannel;
        public string serviceName;

        public RemotePhone(string addr, string dName, int sChannal, string sName)
        {
            this.btAddr = addr;
            this.deviceName = dName;
            this.serviceChannel = sChannal;
            this.serviceName = sName;

        }
    }
}
