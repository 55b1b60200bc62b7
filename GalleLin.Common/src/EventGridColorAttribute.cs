/*
 * Attribute carrying background and foreground colours as ints. The parameterless form uses
 * 16777215 (0xFFFFFF) and 0.
 */
using System;

namespace GalleLin.Common {
    public class EventGridColorAttribute : Attribute {
        public EventGridColorAttribute() : this(16777215, 0) { }

        public EventGridColorAttribute(int background, int foreground) {
            this.Background = background;
            this.Foreground = foreground;
        }

        public int Background { get; private set; }

        public int Foreground { get; private set; }
    }
}
