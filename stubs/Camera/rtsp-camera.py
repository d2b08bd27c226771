#!/usr/bin/python3
# Camera stand-in (a camera is a device and is not rebuilt): serves one picture (PNG) or video as
# an H.264 RTSP stream on 127.0.0.1, at "/" (the path ClsAiAnprX64.login builds) and at "/live".
# Debian's GStreamer RTSP server does the work; run it with Debian's own python3, where gi is.
#   /usr/bin/python3 stubs/Camera/rtsp-camera.py PICTURE_OR_VIDEO [PORT]   (port 8554 by default)
import sys

import gi

gi.require_version("Gst", "1.0")
gi.require_version("GstRtspServer", "1.0")
from gi.repository import GLib, Gst, GstRtspServer

Gst.init(None)
path = sys.argv[1]
port = sys.argv[2] if len(sys.argv) > 2 else "8554"
if path.lower().endswith(".png"):
    source = "filesrc location=\"%s\" ! pngdec ! imagefreeze" % path
else:
    source = "filesrc location=\"%s\" ! decodebin" % path

factory = GstRtspServer.RTSPMediaFactory()
factory.set_launch("( %s ! videoconvert ! videorate ! video/x-raw,framerate=10/1 ! x264enc tune=zerolatency ! rtph264pay name=pay0 pt=96 )" % source)
factory.set_shared(True)
server = GstRtspServer.RTSPServer()
server.set_address("127.0.0.1")
server.set_service(port)
server.get_mount_points().add_factory("/", factory)
server.get_mount_points().add_factory("/live", factory)
server.attach(None)
print("serving rtsp://127.0.0.1:%s/ and rtsp://127.0.0.1:%s/live" % (port, port), flush=True)
GLib.MainLoop().run()
