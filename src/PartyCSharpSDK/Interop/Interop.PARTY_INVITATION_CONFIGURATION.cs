/*
 * Builds the interop invitation configuration from its public form. The identifier and each entity
 * ID become UTF-8 string pointers whose memory is registered with the supplied disposable
 * collection. GetEntityIds reads the IDs back through a converter the caller supplies.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_INVITATION_CONFIGURATION
    {
        internal readonly UTF8StringPtr identifier;
        internal readonly PARTY_INVITATION_REVOCABILITY revocability;
        internal readonly uint entityIdCount;
        /// <summary>
        /// Points to entityIdCount consecutive UTF8StringPtr values, so the pointer and the count
        /// must stay in step.
        /// </summary>
        private unsafe readonly UTF8StringPtr* entityIds;

        internal unsafe T[] GetEntityIds<T>(Func<UTF8StringPtr, T> ctor)
        {
            return Converters.PtrToClassArray<T, UTF8StringPtr>((IntPtr)this.entityIds, this.entityIdCount, ctor);
        }

        internal unsafe PARTY_INVITATION_CONFIGURATION(
            PartyCSharpSDK.PARTY_INVITATION_CONFIGURATION publicObject,
            DisposableCollection disposableCollection)
        {
            this.identifier = new UTF8StringPtr(publicObject.Identifier, disposableCollection);
            this.revocability = publicObject.Revocability;

            this.entityIds = (UTF8StringPtr*)Converters.ClassArrayToPtr<string, UTF8StringPtr>(
               publicObject.EntityIds,
               (x, d) => new UTF8StringPtr(x, d),
               disposableCollection,
               out SizeT entityIdCountSize);

            // The count comes from the converter's out size, so it matches the array that was
            // written.
            this.entityIdCount = entityIdCountSize.ToUInt32();
        }
    }
}
