#!/usr/bin/python3
"""FTP server for the updater tests: pyftpdlib (Debian python3-pyftpdlib) on 127.0.0.1, one read-only user.
Mono's FtpWebRequest asks SIZE without sending TYPE first, and pyftpdlib refuses SIZE in ASCII mode, so this
handler starts each session in binary mode. Usage: ftpserver.py ROOT USER PASSWORD. Prints the port it
listens on (a free one) and stops when its standard input closes."""
import logging
import os
import sys
import threading

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class BinaryModeHandler(FTPHandler):
    def on_login(self, username):
        self._current_type = 'i'


root, user, password = sys.argv[1:4]
logging.basicConfig(level=logging.WARNING)
authorizer = DummyAuthorizer()
authorizer.add_user(user, password, root, perm='elr')
BinaryModeHandler.authorizer = authorizer
server = FTPServer(('127.0.0.1', 0), BinaryModeHandler)
print(server.address[1], flush=True)
threading.Thread(target=lambda: (sys.stdin.read(), os._exit(0)), daemon=True).start()
server.serve_forever()
