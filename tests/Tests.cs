using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EncryptClass;

// Drives Encrypt as examples/Example.cs does; prints a line per test, then "N passed, N failed".
public class Tests
{
   private static Encrypt encrypt = new Encrypt();

   private static int code, progress, passed, failed;

   private static string text;

   private static string folder = Path.Combine( Path.GetTempPath(), "encrypt-tests-" + Process.GetCurrentProcess().Id );

   private static string small = Path.Combine( folder, "small" ), large = Path.Combine( folder, "large" );

   private static string encrypted = Path.Combine( folder, "encrypted" ), decrypted = Path.Combine( folder, "decrypted" );

   // Forgets the last Finish and Progress, then starts a job.
   private static int Start( Func<int> job )
   {
      code = -1;
      text = null;
      progress = -1;
      return job();
   }

   // Runs the message loop, so that the Timer ticks, until Finish comes or ms have passed.
   private static int Pump( int ms )
   {
      Stopwatch watch = Stopwatch.StartNew();

      while ( code == -1 && watch.ElapsedMilliseconds < ms )
      {
         Application.DoEvents();
         Thread.Sleep( 10 );
      }
      return code;
   }

   private static int Run( Func<int> job )
   {
      return Start( job ) == 0 ? Pump( 60000 ) : code;
   }

   private static bool Same( string first, string second )
   {
      return File.ReadAllBytes( first ).SequenceEqual( File.ReadAllBytes( second ) );
   }

   private static void Test( string name, Func<bool> body )
   {
      bool ok = body();

      Console.WriteLine( ( ok ? "PASS " : "FAIL " ) + name + ( ok ? "" : " (last Finish: " + code + " " + text + ")" ) );
      if ( ok ) passed++; else failed++;
   }

   public static int Main()
   {
      byte[] data = new byte[32 << 20];

      new Random( 1 ).NextBytes( data );
      Directory.CreateDirectory( folder );
      File.WriteAllBytes( large, data );
      File.WriteAllBytes( small, data.Take( 100000 ).ToArray() );
      encrypt.passfinish( delegate( int value, string message ) { code = value; text = message; } );
      encrypt.passprogress( delegate( int value ) { progress = value; } );

      Test( "AES round trip", () =>
         Run( () => encrypt.EncryptFileAES( small, encrypted, "secret" ) ) == 0 && text == "No error" && progress == 100
         && !Same( small, encrypted )
         && Run( () => encrypt.DecryptFileAES( encrypted, decrypted, "secret" ) ) == 0 && Same( small, decrypted ) );

      Test( "AES decryption with a wrong password gives 255", () =>
      {
         // openssl with a fixed salt, so that the wrong password never passes the padding check by chance
         ProcessStartInfo openssl = new ProcessStartInfo( "openssl", "enc -aes-256-cbc -md sha256 -pass pass:secret -S 0102030405060708 -in " + small + " -out " + encrypted );
         openssl.UseShellExecute = false;
         openssl.RedirectStandardError = true;
         Process.Start( openssl ).WaitForExit();
         return Run( () => encrypt.DecryptFileAES( encrypted, decrypted, "wrong" ) ) == 255 && text == "Unexpected error";
      } );

      Test( "RC4 round trip", () =>
         Run( () => encrypt.EncryptFileRC4( small, encrypted, "secret" ) ) == 0 && !Same( small, encrypted )
         && Run( () => encrypt.DecryptFileRC4( encrypted, decrypted, "secret" ) ) == 0 && Same( small, decrypted ) );

      Test( "a missing input file gives 1, an output in a missing folder 2", () =>
         Run( () => encrypt.EncryptFileAES( Path.Combine( folder, "missing" ), encrypted, "secret" ) ) == 1 && text == "Unable to open the input file"
         && Run( () => encrypt.EncryptFileRC4( small, Path.Combine( folder, "missing", "out" ), "secret" ) ) == 2 );

      Test( "a second job while one runs is refused with 13", () =>
      {
         Start( () => encrypt.EncryptFileAES( large, encrypted, "secret" ) );
         int second = encrypt.EncryptFileRC4( small, decrypted, "secret" ), refused = code;
         code = -1;
         return second == 2 && refused == 13 && Pump( 60000 ) == 0;
      } );

      Test( "a paused job holds until resumed, then ends as it would have", () =>
      {
         Start( () => encrypt.EncryptFileAES( large, encrypted, "secret" ) );
         encrypt.pause();
         Pump( 200 );
         int before = progress;
         bool held = Pump( 300 ) == -1 && progress == before;
         encrypt.resume();
         return held && Pump( 60000 ) == 0
            && Run( () => encrypt.DecryptFileAES( encrypted, decrypted, "secret" ) ) == 0 && Same( large, decrypted );
      } );

      Test( "a cancelled job gives 255 and the next one runs", () =>
      {
         Start( () => encrypt.EncryptFileAES( large, encrypted, "secret" ) );
         encrypt.cancel();
         return Pump( 60000 ) == 255 && Run( () => encrypt.EncryptFileRC4( small, encrypted, "secret" ) ) == 0;
      } );

      Directory.Delete( folder, true );
      Console.WriteLine( passed + " passed, " + failed + " failed" );
      return failed == 0 ? 0 : 1;
   }
}
