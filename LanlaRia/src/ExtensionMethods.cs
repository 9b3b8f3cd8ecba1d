using UnityEngine;
using System.Collections;

public static class ExtensionMethods  {


    /// <summary>
    /// Flip transform (if -1 origin is set to faceLeft) else is reversed
    /// </summary>
    /// <param name="t"></param>
    public static void ScaleFlipX(this Transform t)
    {
        // Negates only X, so calling it twice restores the original facing; scale Y and Z are
        // kept.
        t.localScale = new Vector3(-t.localScale.x, t.localScale.y, t.localScale.z);
    }

    //  call a delayed callback (delayed in end of frame)
   public static IEnumerator DelayCallbackAtEndOfFrame( this MonoBehaviour mono, Callback callback)
   {
       // Waits until rendering of the current frame has finished before running the callback; must
       // be started with StartCoroutine or nothing runs.
       yield return new WaitForEndOfFrame();
       callback();
   }

    /// <summary>
    /// converting to bool from int
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
     static public bool ToBool(this int i )
    {
        // Any non-zero value, including negatives, maps to true.
        return ( i == 0  ?  false : true  );
    }
     
    /// <summary>
    /// set position's properties (without -local)
    /// </summary>
    /// <param name="t"></param>
    /// <param name="propName"></param>
    /// <param name="value"></param>
    public static void SetPosition(this Transform t, string propName = "x", float value = 0)
    {
        // Property names are matched case-insensitively; an unknown name leaves the transform
        // unchanged, and a null name throws.
        switch (propName.ToLower())
        {
            case "x":
                t.position = new Vector3(value, t.position.y, t.position.z);
                break;

            case "y":
                t.position = new Vector3(t.position.x, value, t.position.z);
                break;

            case "z":
                t.position = new Vector3(t.position.x, t.position.y, value);
                break;

            case "localx":
                t.localPosition = new Vector3(value, t.localPosition.y, t.localPosition.z);
                break;

            case "localy":
                t.localPosition = new Vector3(t.localPosition.x, value, t.localPosition.z);
                break;

            case "localz":
                t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, value);
                break;
        }
    }

    /// <summary>
    /// set local scale (initial scale value)
    /// </summary>
    /// <param name="t"></param>
    /// <param name="propName"></param>
    /// <param name="value"></param>
    public static void SetLocalScale(this Transform t, string propName = "x", float value = 0)
    {
        // Unknown names are ignored; only world-independent local scale is touched.
        switch (propName.ToLower())
        {
            case "x":
                t.localScale = new Vector3(value, t.localScale.y, t.localScale.z);
                break;

            case "y":
                t.localScale = new Vector3(t.localScale.x, value, t.localScale.z);
                break;

            case "z":
                t.localScale = new Vector3(t.localScale.x, t.localScale.y, value);
                break;
        }
    }

    /// <summary>
    /// set 2d rigidbody's velocity (2d)
    /// </summary>
    /// <param name="r"></param>
    /// <param name="propName"></param>
    /// <param name="value"></param>
    public static void SetVelocity(this Rigidbody2D r, string propName = "x", float value = 0)
    {
        // Only "x" and "y" apply, since a 2D body has no Z velocity.
        switch (propName.ToLower())
        {
            case "x":
                r.velocity = new Vector2(value, r.velocity.y);
                break;

            case "y":
                r.velocity = new Vector2(r.velocity.x, value );
                break;
        }
    }

    /// <summary>
    /// set 3d vector 
    /// </summary>
    /// <param name="v"></param>
    /// <param name="propName"></param>
    /// <param name="value"></param>
    public static void SetVector(ref this Vector3 v, string propName = "x", float value = 0)
    {
        // Vector3 is a struct, so it is taken by reference for the assignment to reach the caller.
        switch (propName.ToLower())
        {
            case "x":
                v = new Vector3(value, v.y, v.z);
                break;

            case "y":
                v = new Vector3(v.x, value, v.z);
                break;

            case "z":
                v = new Vector3(v.x,v.y, value);
                break;
        }
    }

    /// <summary>
    /// set 2D Vector
    /// </summary>
    /// <param name="v"></param>
    /// <param name="propName"></param>
    /// <param name="value"></param>
    public static void SetVector(ref this Vector2 v, string propName = "x", float value = 0)
    {
        // Taken by reference, as in the Vector3 overload.
        switch (propName.ToLower())
        {
            case "x":
                v = new Vector2(value, v.y);
                break;

            case "y":
                v = new Vector2(v.x, value);
                break;
        }
    }

    /// <summary>
    /// Get sqrMagnitude Distance between transforms 
    /// </summary>
    /// <param name="t"></param>
    /// <param name="target"></param>
    /// <param name="includeYZ">if not then check with x only</param>
    /// <returns></returns>
	public static float GetDistanceTo(this Transform t, Transform target, bool includeYZ = true)
	{
		// Copying the target's Y and Z into our position leaves only the X difference, e.g. x 2
		// and 5 give 9.
		if( !includeYZ )
		{
			Vector3 pos   = t.position;
			Vector3 tpos  = target.position;
			pos.y         = tpos.y;
			pos.z         = tpos.z;
			return (pos - tpos).sqrMagnitude;
		}

		// Result is squared, so compare it against squared thresholds (a range of 3 means 9).
		return (t.position - target.position).sqrMagnitude;
	}

    // convert any value to int
    public static int ToInt<T>( this T t)
    {
        // Throws for values Convert cannot turn into an int, and rounds fractional numbers to the
        // nearest even integer at .5.
        return System.Convert.ToInt32(t);
    }

    public static bool IsContain<T>(this T[] arr, T val)
    {
        // Null and empty arrays both report false instead of throwing.
        if( arr == null || arr.Length == 0)
        {
            return false;
        }

        for(int i = 0 ; i < arr.Length ; i++)
        {
            // A null element in the array throws here, because Equals is called on the element.
            if( arr[i].Equals(val))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Transform look at angle of target (2D Only)
    /// </summary>
    /// <param name="t"></param>
    /// <param name="target"></param>
    /// <param name="time"></param>
    /// <param name="speed"></param>
    public static void LookAtObject2D(this Transform t, Transform target, float time = 1, float speed = 1)
    {
        Vector3 direction = target.position - t.position; 
        // Atan2 gives the angle from +X toward the target, e.g. direction (0,1) gives 90 degrees
        // around Z.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg ;  
        // Time below 1 is scaled by speed as the Slerp factor; time of 1 or more snaps fully to
        // the target angle.
        t.rotation = Quaternion.Slerp(t.rotation, Quaternion.AngleAxis(angle, Vector3.forward), time < 1 ? time * speed : time);
    }

    /// <summary>
    /// Transform look-at angle of target (use 3D vector instead of Transform)
    /// </summary>
    /// <param name="t"></param>
    /// <param name="target"></param>
    /// <param name="time"></param>
    /// <param name="speed"></param>
    public static void LookAtObject2D(this Transform t, Vector3 target, float time = 1, float speed = 1)
    {          
        Vector3 direction = target - t.position; 
        float angle =  Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg ;  
        t.rotation = Quaternion.Slerp(t.rotation, Quaternion.AngleAxis(angle, Vector3.forward), time<1? time * speed : time);
    }

    /// <summary>
    /// bind two object together ( change position )
    /// </summary>
    /// <param name="self"></param>
    /// <param name="target"></param>
    public static void BindObjectPositionWith( this GameObject self, GameObject target)
    {
        // Reuses an existing BindPosition so repeated calls never stack components.
        var bind = self.GetComponent<BindPosition>();

        if( !bind )
        {
            bind = self.AddComponent<BindPosition>();
        }

        bind.target = target;
    }

    /// <summary>
    /// disable bound object and reset target 
    /// </summary>
    /// <param name="g"></param>
    public static void DisableBoundObject(this GameObject g)
    {
        var bind = g.GetComponent<BindPosition>();
        if( bind )
        {
            // Clearing the target as well as disabling means a later re-enable does not follow the
            // old object.
            bind.target = null; 
            bind.enabled = false ; 
        }
    }

    //  cast vector3 to vector2
    public static Vector2 ToVector2( this Vector3 vec)
    {
        // Implicit conversion drops Z.
        return vec;
    }

   public static Transform GetFirstAncestor( this Transform target)
   {
       // Starts at the parent, so a root transform returns null instead of itself.
       Transform select = target.parent;
       
       for(; select != null ; select = select.parent)
       {
           // Stops on the node whose parent is null, giving the topmost ancestor.
           if( select.parent == null)
           {
               break;
           }
       }

       return select;
   }


   public static float Sqr(this MonoBehaviour mono, float val)
   {
	   return val*val;
   }

   public static void Restart(this MonoBehaviour mono)
   {
       // Reloads the currently loaded scene asynchronously.
       Application.LoadLevelAsync(Application.loadedLevel);
   }

   public static void DisableObject(this MonoBehaviour mono)
   {
       mono.gameObject.SetActive(false);
   }

   public static void DisableObject( this GameObject obj)
   {
       obj.SetActive(false);
   }

   public static Vector2 TouchToScreenCoord(this Vector2 touchPos)
   {
       // Touch Y grows upward while GUI and Rect coordinates grow downward, so Y is flipped
       // against screen height.
       return new Vector2(touchPos.x, Screen.height - touchPos.y);
   }

    /// <summary>
    /// check variable has in condition
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t"></param>
    /// <param name="conditions"></param>
    /// <returns></returns>
   public static bool HasIn<T>(this T t, params T[] conditions)
   {
       // Passing no conditions returns false; a null t throws on Equals.
       foreach (var c in conditions)
       {
           if( t.Equals(c))
           {
               return true;
           }
       }

       return false;
   }

   /// <summary>
   /// set a control enabled and visible together
   /// </summary>
   /// <param name="ctr"></param>
   /// <param name="value"></param>
   public static void SetControlActive( this dfControl ctr, bool value )
   {
       // Enabled and visible are set to the same value in one statement.
       ctr.IsEnabled = ctr.IsVisible = value;
   }



  
}
