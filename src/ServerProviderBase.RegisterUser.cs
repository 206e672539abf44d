/*
 * Posts the current user's settings as a signed form to the server's join endpoint inside a
 * coroutine, then calls exactly one callback with either an error text or whether the user was
 * newly registered.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour {
    /// <summary>
    /// Регистрирует нового пользователя в API
    /// </summary>
    public IEnumerator RegisterUser( Action<string> onError, Action<bool> onResult ) {
        var form = new RequestForm();
        form.AddField( "uid", AppSettings.Current.Uid );
        form.AddField( "photo", AppSettings.Current.Photo );
        form.AddField( "fname", AppSettings.Current.FirstName );
        form.AddField( "lname", AppSettings.Current.LastName );
        using( var www = new WWW( string.Format( "{0}/join.php", GetBaseUrl() ), RequestForm.BuildSignedForm( form ) ) ) {
        yield return www;

        // A transport error goes straight to onError, and the response body is never parsed.
        if( !string.IsNullOrEmpty( www.error ) ) {
            onError( www.error );
        } else {
            string error = null;
            bool result = false;
            try {
                ApiResponse obj = ApiResponse.ParseResponseOrNull( www.text );
                if( string.IsNullOrEmpty( obj.ErrorMessage ) ) {
                    // Only a Result of "new" gives true; any other value still counts as success
                    // and reports false.
                    result = obj.Result.Equals( "new" );
                } else {
                    error = obj.ErrorMessage ?? String.Empty;
                }
            } catch( Exception e ) {
                // Any exception while parsing or reading the response becomes the error text
                // passed to onError.
                error = e.Message;
            }
            if( error != null ) {
                onError( error );
            } else {
                onResult( result );
            }
        }
        }
    }
}
