#!/usr/bin/python3
"""Stand-in for the electricity meter on Modbus (a device, not rebuilt): a Modbus slave that holds
65536 registers, all 0 at start, and answers function 3 and 4 reads and function 16 writes from
them, served by Debian's python3-pymodbus.

    modbus_meter.py tcp PORT      Modbus TCP on 127.0.0.1:PORT
    modbus_meter.py rtu DEVICE    Modbus RTU on a serial port (a socat pty here), 9600 8N1
"""
import sys

from pymodbus.datastore import ModbusSequentialDataBlock, ModbusServerContext, ModbusSlaveContext
from pymodbus.server import StartSerialServer, StartTcpServer
from pymodbus.transaction import ModbusRtuFramer

block = ModbusSequentialDataBlock(0, [0] * 0x10000)
context = ModbusServerContext(slaves=ModbusSlaveContext(hr=block, ir=block, zero_mode=True), single=True)
if sys.argv[1] == "tcp":
    StartTcpServer(context=context, address=("127.0.0.1", int(sys.argv[2])))
else:
    StartSerialServer(context=context, framer=ModbusRtuFramer, port=sys.argv[2], baudrate=9600)
