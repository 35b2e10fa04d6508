using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace EncryptClass
{

   public class Encrypt
   {
      public delegate void Finish(int ReturnValue , string ReturnString);

      public delegate void Progress(int ProgressValue);

      private static int dllvalue = 0; // value to handle the module created by LoadLibraryA

      private static int nomore = 0; // flags to for not using the library

      private static int dllfunction = 0;

      private Finish funcaointerna;

      private Progress progresso;

      private Timer timer;

      private int prog;

      [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
      private static extern int MessageBox(int hWnd,string text,string caption,int type);

      [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
      private static extern int GetProcAddress(int hModule,string lpProcName);

      [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
      private static extern int FreeLibrary(int hLibModule);

      [DllImport("kernel32.dll", EntryPoint = "LoadLibraryA" )]
      private static extern int LoadLibraryA(string lpLibFileName);

      [DllImport("gzip.dll", EntryPoint = "complevel")]
      private static extern int complevel(int level);

      [DllImport("gzip.dll", EntryPoint = "setfim")]
      private static extern int setfim(int level);

      [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
      private static extern int CallWindowProcint(int lpPrevWndFunc , string Hwnd , int msg , int wParam , int lParam );

      [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
      private static extern int CallWindowProcString(int lpPrevWndFunc , string Hwnd , string msg , string wParam , string lParam );

      [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
      private static extern int CallWindowProcStringBuilder(int lpPrevWndFunc , string Hwnd , StringBuilder msg , StringBuilder wParam , StringBuilder lParam );

      public Encrypt()
      {
         init();

         timer = new Timer();

         timer.Enabled = false;
         timer.Interval = 100;
         timer.Tick += new System.EventHandler(this.TimerTick);
      }

      private void TimerTick(object sender, System.EventArgs e)
      {
        int a;
        int b;

        StringBuilder s= new StringBuilder(300);
        StringBuilder s2= new StringBuilder(300);
        StringBuilder s3= new StringBuilder(300);

        a = CallWindowProcStringBuilder(dllfunction,"getstatus",s,s2,s3);

        if ( a == 0 )  // finished
        {
           a = CallWindowProcStringBuilder(dllfunction,"getreturn",s,s2,s3);

           timer.Enabled = false;

           if ( funcaointerna != null )
           {
              switch ( a )
              {
                 case 0 :
                      funcaointerna.Invoke( 0 , "No error" );
                      break;
                 case 1 :
                      funcaointerna.Invoke( 1, "Unable to open the input file" );
                      break;
                 case 2 :
                      funcaointerna.Invoke( 2, "Unable to open the output file" );
                      break;
                 default :
                      funcaointerna.Invoke( 255,"Unexpected error" );
                      break;
              }
           }

           if ( progresso != null )
           {
              progresso.Invoke( 100 );
           }
           return;
        }

        b = CallWindowProcStringBuilder(dllfunction,"getprogress",s,s2,s3);

        if ( progresso != null ) if ( b != prog )
        {
           progresso.Invoke( b );
        }

        prog = b;
      }

      private int init()
      {
         if ( nomore != 0 )
         {
            return 3;
         }

         if ( dllvalue != 0 )
         {
             return 0;
         }

         dllvalue = LoadLibraryA( "encrypt.dll" );

         if ( dllvalue == 0 )
         {
            // error treatement

            MessageBox( 0 , "Unable to load the required DLL encrypt.dll " , "DLL Error" , 0 );

            nomore = 1;

            return 2;

         }

         // retrieve the handle of the function

         dllfunction = GetProcAddress( dllvalue , "interface1" );

         if ( dllfunction == 0 )
         {
            // error treatement

            MessageBox( 0 , "Unable to load the required function in the DLL encrypt.dll " , "DLL Error" , 0 );

            nomore = 1;

            return 4;
         }

         return 0;
      }

      private int deinit()
      {
         if ( dllvalue == 0 )
         {
            return 1;
         }

         int a;

         a = FreeLibrary( dllvalue );

         if ( a == 0 )
         {
             return 2;
         }

         dllvalue = 0;

         return 0;
      }

      public int EncryptFileAES( string Inputfile, string OutputFile , string Password )
      {
         int a;

         StringBuilder s = new StringBuilder(300);
         StringBuilder s2 = new StringBuilder(300);
         StringBuilder s3 = new StringBuilder(300);

         if ( init() != 0 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 255 , "Unexpected internal error" );
            return 1;
         }

         a = CallWindowProcStringBuilder(dllfunction,"getstatus",s,s2,s3);

         if ( a == 1 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 13 , "Already running , cancel the execution or wait" );
            return 2;
         }

         s.Append( Inputfile );

         s2.Append( OutputFile );

         s3.Append( Password );

         a = CallWindowProcStringBuilder(dllfunction,"netaesfileencrypt",s,s2,s3);

         if ( progresso != null ) progresso.Invoke( 0 );

         timer.Enabled = true;

         return 0;
      }

      public int EncryptFileRC4( string Inputfile, string OutputFile , string Password )
      {
         int a;

         StringBuilder s = new StringBuilder(300);
         StringBuilder s2 = new StringBuilder(300);
         StringBuilder s3 = new StringBuilder(300);

         if ( init() != 0 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 255 , "Unexpected internal error" );
            return 1;
         }

         a = CallWindowProcStringBuilder(dllfunction,"getstatus",s,s2,s3);

         if ( a == 1 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 13 , "Already running , cancel the execution or wait" );
            return 2;
         }

         s.Append( Inputfile );

         s2.Append( OutputFile );

         s3.Append( Password );

         a = CallWindowProcStringBuilder(dllfunction,"netrc4fileencrypt",s,s2,s3);

         if ( progresso != null ) progresso.Invoke( 0 );

         timer.Enabled = true;

         return 0;
      }

      public int DecryptFileRC4( string Inputfile, string OutputFile , string Password )
      {
         int a;

         StringBuilder s = new StringBuilder(300);
         StringBuilder s2 = new StringBuilder(300);
         StringBuilder s3 = new StringBuilder(300);

         if ( init() != 0 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 255 , "Unexpected internal error" );
            return 1;
         }

         a = CallWindowProcStringBuilder(dllfunction,"getstatus",s,s2,s3);

         if ( a == 1 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 13 , "Already running , cancel the execution or wait" );
            return 2;
         }

         s.Append( Inputfile );

         s2.Append( OutputFile );

         s3.Append( Password );

         a = CallWindowProcStringBuilder(dllfunction,"netrc4fileencrypt",s,s2,s3);

         if ( progresso != null ) progresso.Invoke( 0 );

         timer.Enabled = true;

         return 0;
      }

      public int DecryptFileAES( string Inputfile, string OutputFile , string Password )
      {
         int a;

         StringBuilder s = new StringBuilder(300);
         StringBuilder s2 = new StringBuilder(300);
         StringBuilder s3 = new StringBuilder(300);

         if ( init() != 0 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 255 , "Unexpected internal error" );
            return 1;
         }

         a = CallWindowProcStringBuilder(dllfunction,"getstatus",s,s2,s3);

         if ( a == 1 )
         {
            if ( funcaointerna != null) funcaointerna.Invoke( 13 , "Already running , cancel the execution or wait" );
            return 2;
         }

         s.Append( Inputfile );

         s2.Append( OutputFile );

         s3.Append( Password );

         a = CallWindowProcStringBuilder(dllfunction,"netaesfiledecrypt",s,s2,s3);

         if ( progresso != null ) progresso.Invoke( 0 );

         timer.Enabled = true;

         return 0;
      }

      public int pause()
      {
         int a;

         StringBuilder s= new StringBuilder(300);
         StringBuilder s2= new StringBuilder(300);
         StringBuilder s3= new StringBuilder(300);

         a=CallWindowProcStringBuilder(dllfunction,"pause",s,s2,s3);

         return 0;
      }

      public int resume()
      {
         int a;

         StringBuilder s= new StringBuilder(300);
         StringBuilder s2= new StringBuilder(300);
         StringBuilder s3= new StringBuilder(300);

         a=CallWindowProcStringBuilder(dllfunction,"resume",s,s2,s3);

         return 0;
      }

      public int cancel()
      {
         int a;

         StringBuilder s= new StringBuilder(300);
         StringBuilder s2= new StringBuilder(300);
         StringBuilder s3= new StringBuilder(300);

         a=CallWindowProcStringBuilder(dllfunction,"cancel",s,s2,s3);

         return 0;
      }

      public void passfinish(
          Finish function)
      {
         funcaointerna=function;
      }

      public void passprogress( Progress function )
      {
         progresso= function;
      }

      public void about()
      {
         MessageBox( 0 , ".Net library to encrypt files with a very fast implementation of AES 256 bits and standard RC4 , the AES ( Advanced Encryption Standard ) is adopted by NIST as an encryption standard to be used when very strong encryption is required , the RC4 is the standard RC4 encryption developed by RSA , the control has optimized code for new AMD Athlon and Intel P4 processors" , controlname() , 262208 );
      }

      public string controlname()
      {
         return "BELTARIA Encrypt .Net 1.0.0";
      }

      public int PauseExecution()
      {
        int a;

        StringBuilder s= new StringBuilder(300);
        StringBuilder s2= new StringBuilder(300);
        StringBuilder s3= new StringBuilder(300);

        a=CallWindowProcStringBuilder(dllfunction,"pause",s,s2,s3);

        return 0;
      }

      public int ResumeExecution()
      {
        int a;

        StringBuilder s= new StringBuilder(300);
        StringBuilder s2= new StringBuilder(300);
        StringBuilder s3= new StringBuilder(300);

        a=CallWindowProcStringBuilder(dllfunction,"resume",s,s2,s3);

        return 0;
      }

      public int CancelExecution()
      {
        int a;

        StringBuilder s= new StringBuilder(300);
        StringBuilder s2= new StringBuilder(300);
        StringBuilder s3= new StringBuilder(300);

        a=CallWindowProcStringBuilder(dllfunction,"cancel",s,s2,s3);

        return 0;
      }
   }
}
