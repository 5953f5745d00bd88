/*
 * Lazily creates one shared instance per type T by reflection, calling T's non-public
 * parameterless constructor. The check is repeated inside a lock, so two threads reading Singleton
 * for the first time still build only one instance.
 */
using System;
using System.Linq;

namespace ClientCore
{
  public class TSingleton<T>
  {
      public static readonly Type[] EmptyTypes = new Type[0];

       public static T Singleton
       {
           get
           {
               if (s_Instance == null)
               {
                   lock (SyncRoot)
                   {
                       if (s_Instance == null)
                       {
                           // These flags find only non-public instance constructors, so a type
                           // with just a public constructor makes the getter throw.
                           var ctors = typeof(T).GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, EmptyTypes, null);
                           if(ctors == null)
                           {
                               throw new InvalidOperationException("class must contain a private constructor, if it inheritance from MonoBehaviour please use Singleton");
                           }
                           s_Instance = (T)ctors.Invoke(null);
                       }
                   }
               }
               return s_Instance;
           }
       }

       private static T s_Instance;
       /// <summary>
       /// Being static in a generic class, each closed type T gets its own lock and its own
       /// instance.
       /// </summary>
       private static object SyncRoot = new object();
             
  }
}
