/*
 * Two holder types. CDeviceHandler keeps a copy of an AVInfo and an optional thread. CAVInfo
 * exposes string properties that can be read or written by name through reflection. Its SetValue
 * overloads and SetValueList take the instance's own mutex, so writes from different threads run
 * one at a time, while reads through the indexer take no lock.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace BriroNia
{
    #region CDeviceHandler
    public class CDeviceHandler
    {
        AVInfo _info;
        Thread _thread = null;
        /// <summary>
        /// AVInfo is a struct, so the handler keeps its own copy, and later changes to the caller's
        /// scalar fields are not seen here.
        /// </summary>
        public CDeviceHandler(AVInfo info)
        {
            _info = info;
        }

        public Thread DeviceThread
        {
            get
            {
                return _thread;
            }
        }
        
        /// <summary>
        /// Only aborts a thread already stored in _thread; nothing in this method creates or starts
        /// one.
        /// </summary>
        public void Start()
        {
            if (_thread != null)
            {
                _thread.Abort();
            }
        }
    }
    #endregion

    public class CAVInfo
    {
        System.Threading.Mutex mx;
         public CAVInfo()
        {
            mx = new System.Threading.Mutex();
        }

         /// <summary>
         /// Looks the property up by exact, case-sensitive name. An unknown name makes GetProperty
         /// return null, so the access throws NullReferenceException. A value of the wrong type
         /// makes SetValue throw.
         /// </summary>
         public object this[string propertyName]
         {
             get
             {
                 return this.GetType().GetProperty(propertyName).GetValue(this, null);
             }
             set
             {
                 this.GetType().GetProperty(propertyName).SetValue(this, value, null);
             }
         }

        public string type_id { get; set; }
        public string name { get; set; }
        public string ip { get; set; }
        public string status { get; set; }
        public string tx_ip { get; set; }
        public string hostname_id { get; set; }
        public string ch_select { get; set; }
        public string dip_switch { get; set; }
        public string ast_device_status { get; set; }

        /// <summary>
        /// Serialises writes through the instance mutex; a throwing set, such as an unknown key,
        /// still releases it.
        /// </summary>
        public void SetValue(string k, string v)
        {
            mx.WaitOne();
            try
            {
                this[k] = v;
            }
            finally
            {
                mx.ReleaseMutex();
            }
        }

        public void SetValue(KeyValuePair<string,string> kv)
        {
            SetValue(kv.Key, kv.Value);
        }

        /// <summary>
        /// Holds the mutex across the whole list, so no other writer can interleave. If one key
        /// fails, the keys before it stay assigned and the rest are skipped.
        /// </summary>
        public void SetValueList(List<KeyValuePair<string, string>> list)
        {
            mx.WaitOne();
            try
            {
                foreach (KeyValuePair<string, string> kv in list)
                {
                    this[kv.Key] = kv.Value;
                }
            }
            finally
            {
                mx.ReleaseMutex();
            }
        }
    }
}
