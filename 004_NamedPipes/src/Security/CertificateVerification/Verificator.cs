/*
 * Checks whether a calling assembly may use the library. When IsCertificateProtected is on, the
 * subject of the certificate signing the assembly's file must equal the configured Subject.
 */
using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;


namespace Security.CertificateVerification
{
    static class Verificator
    {

        internal static bool IsValid(Assembly callingassembly)
        {
            if (NamedPipes.Properties.Settings.Default.IsCertificateProtected)
            {
                //Check if the executing dll/exe file is signed
                try
                {
                    // An unsigned or unreadable file makes CreateFromSignedFile throw, and the
                    // catch turns that into false.
                    if (X509Certificate.CreateFromSignedFile(callingassembly.Location).Subject != NamedPipes.Properties.Settings.Default.Subject)
                    {
                        return false;
                    }
                }
                catch (System.Exception Exception)
                {
                    System.Console.WriteLine(Exception.Message);
                    return false;
                }
            }
            // With protection off, every assembly passes.
            return true;
        }
    }
}
