/*
 * Declares a contract that turns any object into a string.
 */
using System;

namespace Feather.Messaging
{
    public interface IIssuer
    {
        string Issue(Object obj);
    }
}
