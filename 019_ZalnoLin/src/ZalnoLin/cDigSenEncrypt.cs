/*
 * Encrypts a file with clsCryptoFilterBox, taking the key from the call, the Password property or
 * a built-in constant. It also relays the crypto object's progress callbacks to its own
 * FileProgress subscribers. The crypto object sits behind a property whose setter moves the
 * progress handler from the old object to the new one, so the handler stays attached to whichever
 * object is current. EncryptFile checks the source and destination through cFileUtil before the
 * crypto object writes anything.
 */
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
        /// The percentage is passed by ref, so a change made by a subscriber is seen by later
        /// subscribers and by the crypto object that raised the event.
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

        private clsCryptoFilterBox mclsEncrypt
        {
            get
            {
                return _mclsEncrypt;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate is built on every set. Removing it still detaches the earlier
                // subscription, because delegates compare equal by target and method. Synchronized
                // locks this object, so two assignments cannot interleave their unsubscribe and
                // subscribe steps.
                clsCryptoFilterBox.FileProgressEventHandler handler = new clsCryptoFilterBox.FileProgressEventHandler(mclsEncrypt_FileProgress);
                if (_mclsEncrypt != null)
                {
                    _mclsEncrypt.FileProgress -= handler;
                }

                _mclsEncrypt = value;
                if (_mclsEncrypt != null)
                {
                    _mclsEncrypt.FileProgress += handler;
                }
            }
        }

        //Events
        public event FileProgressEventHandler FileProgress
        {
            // Add and remove both lock this object while Combine and Remove rebuild the delegate
            // list, so concurrent subscribers do not overwrite each other's changes.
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
            // Copies the field before the null check, so a subscriber removed on another thread
            // between the check and the call cannot cause a null delegate to be invoked.
            FileProgressEventHandler handler = FileProgressEvent;
            if (handler != null)
            {
                handler(ref sngPercentage);
            }
        }

        /// <summary>
        /// Encrypts the source file into the destination file. The key is astrKey, else the
        /// Password set on this object, else ENCRYPT_PASSWORD. Returns "" when the file was
        /// written, or the reason it was not: a missing source, or a destination that exists
        /// while ablnOverwriteFile is off. With ablnDeleteSourceFile on, the source is deleted
        /// after it is encrypted.
        /// </summary>
        public string EncryptFile(string astrSourceFile, ref string astrDestinationFile, [Optional] [DefaultParameterValue("")] ref string astrKey, [Optional] [DefaultParameterValue(true)] ref bool ablnOverwriteFile, [Optional] [DefaultParameterValue(false)] ref bool ablnDeleteSourceFile)
        {
            if (!mclsFileUt.FileExists(astrSourceFile))
            {
                return OBJ_MODULE_NAME + "File does not exist: " + astrSourceFile;
            }
            if (mclsFileUt.FileExists(astrDestinationFile))
            {
                if (!ablnOverwriteFile)
                {
                    return OBJ_MODULE_NAME + "File already exists: " + astrDestinationFile;
                }
                mclsFileUt.KillFile(ref astrDestinationFile);
            }
            // For example, astrKey "abc" wins even when Password is set. If astrKey is empty and
            // Password is "xyz", "xyz" is used. If both are empty, ENCRYPT_PASSWORD is used.
            if (!string.IsNullOrEmpty(astrKey))
            {
                mclsEncrypt.Password = astrKey;
            }
            else if (!string.IsNullOrEmpty(mstrPassword))
            {
                mclsEncrypt.Password = mstrPassword;
            }
            else
            {
                mclsEncrypt.Password = ENCRYPT_PASSWORD;
            }
            // Exceptions from the crypto object are not caught here, so they reach the caller as
            // exceptions rather than as a returned message.
            mclsEncrypt.EncryptFile(astrSourceFile, astrDestinationFile);
            if (ablnDeleteSourceFile)
            {
                mclsFileUt.KillFile(ref astrSourceFile);
            }
            return "";
        }

        /// <summary>
        /// The property is write-only. Its value is used only by EncryptFile calls made without
        /// astrKey, and an empty value falls back to ENCRYPT_PASSWORD.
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
