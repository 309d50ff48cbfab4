/*
 * These are the kinds of contact address: a phone number or an email.
 */
namespace androidDataAnalysis
{
    public enum tagContactAddressType
    {
        TAG_CONTACT_ADDRESS_TYPE_PHONE_NUMBER,
        TAG_CONTACT_ADDRESS_TYPE_EMAIL,
    }
}
