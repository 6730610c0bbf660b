  /*
   * An empty class in the init namespace that declares no members.
   */
  namespace init
  {
      class EventArrivedEventArgs
      {
      }
  }
