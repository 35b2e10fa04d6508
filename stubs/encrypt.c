/* Replacement for encrypt.dll, the native engine that cannot be had here. It exports
   interface1(command, s, s2, s3) as src/Encrypt.cs calls it: a file job runs on a worker
   thread in chunks. AES is AES-256-CBC through OpenSSL in the file format of
   `openssl enc -aes-256-cbc -md sha256`; RC4 is standard RC4 keyed with the password. */
#define OPENSSL_SUPPRESS_DEPRECATED
#include <openssl/evp.h>
#include <openssl/rand.h>
#include <openssl/rc4.h>
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define CHUNK 65536

static volatile int status, progress, result, paused, cancelled;
static char job[32], input[301], output[301], password[301];

/* 0 done, 3 no password, 4 damaged input or wrong password, 5 read or write error, 6 cancelled */
static int run( FILE *in, FILE *out, long size )
{
   static unsigned char buffer[CHUNK], done[CHUNK + 32];
   unsigned char header[16], key[32], iv[16];
   int encrypt = strcmp( job, "netaesfiledecrypt" ) != 0, n, m = 0, rc = 0;
   EVP_CIPHER_CTX *context = NULL;
   RC4_KEY rc4;

   if ( password[0] == 0 )
      return 3;
   if ( strcmp( job, "netrc4fileencrypt" ) == 0 )
      RC4_set_key( &rc4, strlen( password ), (unsigned char *) password );
   else
   {
      memcpy( header, "Salted__", 8 );
      if ( encrypt && ( RAND_bytes( header + 8, 8 ) != 1 || fwrite( header, 1, 16, out ) != 16 ) )
         return 5;
      if ( !encrypt && ( fread( header, 1, 16, in ) != 16 || memcmp( header, "Salted__", 8 ) != 0 ) )
         return 4;
      EVP_BytesToKey( EVP_aes_256_cbc(), EVP_sha256(), header + 8, (unsigned char *) password,
                      strlen( password ), 1, key, iv );
      context = EVP_CIPHER_CTX_new();
      EVP_CipherInit_ex( context, EVP_aes_256_cbc(), NULL, key, iv, encrypt );
   }
   while ( rc == 0 && ( n = fread( buffer, 1, CHUNK, in ) ) > 0 )
   {
      while ( paused && !cancelled )
         usleep( 10000 );
      if ( cancelled )
         rc = 6;
      else
      {
         if ( context )
            EVP_CipherUpdate( context, done, &m, buffer, n );
         else
            RC4( &rc4, m = n, buffer, done );
         if ( fwrite( done, 1, m, out ) != (size_t) m )
            rc = 5;
         progress = ftell( in ) * 100 / size;
      }
   }
   if ( rc == 0 && ferror( in ) )
      rc = 5;
   if ( context && rc == 0 && EVP_CipherFinal_ex( context, done, &m ) != 1 )
      rc = 4;
   if ( context && rc == 0 && fwrite( done, 1, m, out ) != (size_t) m )
      rc = 5;
   EVP_CIPHER_CTX_free( context );
   return rc;
}

static void *worker( void *unused )
{
   FILE *in = fopen( input, "rb" ), *out = NULL;
   long size = 0;

   if ( in && ( out = fopen( output, "wb" ) ) )
   {
      fseek( in, 0, SEEK_END );
      size = ftell( in );
      rewind( in );
      result = run( in, out, size > 0 ? size : 1 );
      if ( fclose( out ) != 0 && result == 0 )
         result = 5;
   }
   else
      result = in ? 2 : 1;
   if ( in )
      fclose( in );
   status = 0;
   return NULL;
}

int interface1( const char *command, char *s, char *s2, char *s3 )
{
   pthread_t thread;

   if ( strcmp( command, "getstatus" ) == 0 )
      return status;
   if ( strcmp( command, "getprogress" ) == 0 )
      return progress;
   if ( strcmp( command, "getreturn" ) == 0 )
      return result;
   if ( strcmp( command, "pause" ) == 0 )
      paused = status;
   else if ( strcmp( command, "resume" ) == 0 )
      paused = 0;
   else if ( strcmp( command, "cancel" ) == 0 )
      cancelled = status;
   else if ( status == 0 && ( strcmp( command, "netaesfileencrypt" ) == 0
             || strcmp( command, "netaesfiledecrypt" ) == 0 || strcmp( command, "netrc4fileencrypt" ) == 0 ) )
   {
      snprintf( job, sizeof job, "%s", command );
      snprintf( input, sizeof input, "%s", s );
      snprintf( output, sizeof output, "%s", s2 );
      snprintf( password, sizeof password, "%s", s3 );
      status = 1;
      progress = paused = cancelled = 0;
      if ( pthread_create( &thread, NULL, worker, NULL ) != 0 )
      {
         result = 5;
         return status = 0;
      }
      pthread_detach( thread );
      return 1;
   }
   return 0;
}
