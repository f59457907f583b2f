using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZalnoLin
{

    [ProgId("cDigSenEncrypt_NET.cDigSenEncrypt")]
    public class cDigSenEncrypt
    {


        /// <summary>
        /// The percentage is passed by ref, so every handler in the chain sees the same variable.
        /// </summary>
        public delegate void FileProgressEventHandler(ref float sngPercentage);

        [AccessedThroughProperty("mclsEncrypt")] private clsCryptoFilterBox _mclsEncrypt;
        //Local variable to hold class

        private cFileUtil mclsFileUt;
        //Local variable to hold property value

        private string mstrPassword;
        //Constants

        private const string OBJ_MODULE_NAME = "cDigSenEncrypt: ";
        private const string ENCRYPT_PASSWORD = "ENCRYPT_PASSWORD_PLACEHOLDER";

        private FileProgressEventHandler FileProgressEvent;

        private void Class_Initialize_Renamed()
        {
            //Create an instance of the Crypto class
            mclsEncrypt = new clsCryptoFilterBox();
        }

        public cDigSenEncrypt()
        {
            mclsFileUt = new cFileUtil();
            Class_Initialize_Renamed();
        }

        private void Class_Terminate_Renamed()
        {
            mclsEncrypt = null;
            mclsFileUt = null;
        }

        /// <summary>
        /// Progress from the current crypto object is relayed through this class's own FileProgress
        /// event.
        /// </summary>
        private clsCryptoFilterBox mclsEncrypt
        {
            get
            {
                return _mclsEncrypt;
            }

            // Synchronized locks on this instance, which keeps the unhook, swap and hook steps
            // together.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Delegates compare by target and method, so this new delegate still unhooks the
                // one attached earlier.
                clsCryptoFilterBox.FileProgressEventHandler value2 = new clsCryptoFilterBox.FileProgressEventHandler(mclsEncrypt_FileProgress);
                if (_mclsEncrypt != null)
                {
                    _mclsEncrypt.FileProgress -= value2;
                }

                _mclsEncrypt = value;
                if (_mclsEncrypt != null)
                {
                    _mclsEncrypt.FileProgress += value2;
                }
            }
        }

        //Events
        public event FileProgressEventHandler FileProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FileProgressEvent = (FileProgressEventHandler)System.Delegate.Combine(FileProgressEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FileProgressEvent = (FileProgressEventHandler)System.Delegate.Remove(FileProgressEvent, value);
            }
        }

        private void mclsEncrypt_FileProgress(ref float sngPercentage)
        {
            // Copying to a local means a concurrent remove cannot null the field between the check
            // and the call.
            FileProgressEventHandler handler = FileProgressEvent;
            if (handler != null)
            {
                handler(ref sngPercentage);
            }
        }

        /// <summary>
        /// Write-only, so callers can set it but never read it back.
        /// </summary>
        public string Password
        {
            set
            {
                mstrPassword = value;
            }
        }
    }
}
