using System;
using System.Windows.Forms;
using EncryptClass;

// Encrypts or decrypts one file: Example.exe aes|rc4 encrypt|decrypt INPUT OUTPUT PASSWORD
public class Example
{
   private static int code;

   public static int Main( string[] args )
   {
      if ( args.Length != 5 )
      {
         Console.WriteLine( "usage: Example.exe aes|rc4 encrypt|decrypt INPUT OUTPUT PASSWORD" );
         return 64;
      }

      Encrypt encrypt = new Encrypt();

      encrypt.passprogress( delegate( int value ) { Console.WriteLine( value + "%" ); } );
      encrypt.passfinish( delegate( int value, string text )
      {
         Console.WriteLine( value + " " + text );
         code = value;
         Application.Exit();
      } );

      int started;

      if ( args[0] == "aes" )
      {
         started = args[1] == "encrypt" ? encrypt.EncryptFileAES( args[2], args[3], args[4] ) : encrypt.DecryptFileAES( args[2], args[3], args[4] );
      }
      else
      {
         started = args[1] == "encrypt" ? encrypt.EncryptFileRC4( args[2], args[3], args[4] ) : encrypt.DecryptFileRC4( args[2], args[3], args[4] );
      }

      if ( started == 0 )
      {
         Application.Run();
      }

      return code;
   }
}
