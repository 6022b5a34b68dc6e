/*
 * Reports whether the device is an iPad; the check always returns false.
 */
namespace Rennotra {
    public static class Device {
        public static bool IsIpad() {
            return false;
        }
    }
}
