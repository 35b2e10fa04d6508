/* Stand-in for the Windows system DLLs kernel32.dll and user32.dll: only the entry points
   that src/Encrypt.cs calls, over dlopen. Encrypt.cs keeps handles in an int, so on 64-bit
   machines modules and functions are handed out as indexes into the table below. */
#include <dlfcn.h>
#include <stdio.h>

static void *handles[256];
static int count;

static int keep( void *pointer )
{
   if ( pointer == NULL || count == 255 )
      return 0;
   handles[++count] = pointer;
   return count;
}

static void *find( int handle )
{
   return handle > 0 && handle <= count ? handles[handle] : NULL;
}

int LoadLibraryA( const char *name )
{
   return keep( dlopen( name, RTLD_NOW ) );
}

int GetProcAddress( int module, const char *name )
{
   return find( module ) ? keep( dlsym( find( module ), name ) ) : 0;
}

int FreeLibrary( int module )
{
   return find( module ) && dlclose( find( module ) ) == 0;
}

int MessageBox( int window, const char *text, const char *caption, int type )
{
   printf( "%s: %s\n", caption, text );
   fflush( stdout );
   return 1; /* IDOK */
}

int CallWindowProc( int function, const char *command, char *s, char *s2, char *s3 )
{
   return ( (int (*)( const char *, char *, char *, char * )) find( function ) )( command, s, s2, s3 );
}
