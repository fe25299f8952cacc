/*
 * Carries the message item that DetectEncrypt casts to Mail and inspects.
 */
using TORTEZA.SysMessagingItems;

namespace Decryption
{
    public class detectAlogrithmParams
    {
        public GenericMessageItem object_item = null;
    }
}
