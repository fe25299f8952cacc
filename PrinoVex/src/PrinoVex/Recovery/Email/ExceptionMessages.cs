/*
 * Declares a class that has no fields or methods.
 */
namespace PrinoVex.Recovery.Email
{
    class ExceptionMessages
    {
    }
}
