#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, which can't be had on these machines.

It speaks just enough TDS 7.4 for the program's System.Data.SqlClient calls: pre-login,
login (any login is accepted), and RPC requests that call a stored procedure by name. Each
call is handed to the MariaDB procedure of the same name, its parameters matched by name;
every result set comes back as TDS rows, the procedure's OUT parameter ReturnValue (if any)
as the return status, and a MariaDB error as a TDS error. One thread and one MariaDB
session per client connection.
"""
import argparse
import datetime
import socketserver
import struct

import pymysql
from pymysql.constants import FIELD_TYPE

EPOCH = datetime.datetime(1900, 1, 1)
ARGS = None


def us_varchar(text):
	data = text.encode('utf-16-le')
	return struct.pack('<H', len(text)) + data


def b_varchar(text):
	data = text.encode('utf-16-le')
	return struct.pack('<B', len(text)) + data


def done(token, status, command=0, count=0):
	return struct.pack('<BHHQ', token, status, command, count)


def envchange(kind, new, old=b'\x00'):
	body = struct.pack('<B', kind) + new + old
	return struct.pack('<BH', 0xE3, len(body)) + body


def error_token(number, message, procedure):
	body = struct.pack('<IBB', number, 1, 16) + us_varchar(message) + b_varchar('stand-in') + b_varchar(procedure) + struct.pack('<I', 1)
	return struct.pack('<BH', 0xAA, len(body)) + body


class Column:
	"""How one MariaDB result column is sent: its TDS type info and how each value is written."""

	def __init__(self, description):
		name, code, _, length, _, scale, _ = description
		self.name = name
		if code == FIELD_TYPE.BIT or (code == FIELD_TYPE.TINY and length == 1):
			self.kind = 'bit'
			self.typeinfo = b'\x68\x01'
		elif code in (FIELD_TYPE.TINY, FIELD_TYPE.SHORT, FIELD_TYPE.LONG, FIELD_TYPE.INT24):
			self.kind = 'int4'
			self.typeinfo = b'\x26\x04'
		elif code in (FIELD_TYPE.LONGLONG, FIELD_TYPE.YEAR) or (code in (FIELD_TYPE.DECIMAL, FIELD_TYPE.NEWDECIMAL) and scale == 0):
			self.kind = 'int8'
			self.typeinfo = b'\x26\x08'
		elif code in (FIELD_TYPE.TIMESTAMP, FIELD_TYPE.DATE, FIELD_TYPE.DATETIME, FIELD_TYPE.NEWDATE):
			self.kind = 'datetime'
			self.typeinfo = b'\x6F\x08'
		else:
			# nvarchar(max): values of any length go in the chunked PLP form.
			self.kind = 'text'
			self.typeinfo = b'\xE7\xFF\xFF' + bytes([0x09, 0x04, 0xD0, 0x00, 0x34])

	def metadata(self):
		return struct.pack('<IH', 0, 0x0009) + self.typeinfo + b_varchar(self.name)

	def value(self, v):
		if self.kind == 'text':
			if v is None:
				return b'\xFF' * 8
			if isinstance(v, (bytes, bytearray)):
				v = v.decode('utf-8', 'replace')
			data = str(v).encode('utf-16-le')
			chunk = struct.pack('<I', len(data)) + data if data else b''
			return struct.pack('<Q', len(data)) + chunk + struct.pack('<I', 0)
		if v is None:
			return b'\x00'
		if self.kind == 'bit':
			if isinstance(v, (bytes, bytearray)):
				v = int.from_bytes(v, 'big')
			return struct.pack('<BB', 1, 1 if v else 0)
		if self.kind == 'int4':
			return struct.pack('<Bi', 4, int(v))
		if self.kind == 'int8':
			return struct.pack('<Bq', 8, int(v))
		if not isinstance(v, datetime.datetime):
			v = datetime.datetime(v.year, v.month, v.day)
		delta = v - EPOCH
		ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
		return struct.pack('<BiI', 8, delta.days, ticks)


def read_params(data, pos):
	"""Reads the RPC parameters the program sends: VarChar, BigInt, Int, Bit and DateTime."""
	params = {}
	while pos < len(data):
		count = data[pos]
		name = data[pos + 1:pos + 1 + 2 * count].decode('utf-16-le').lstrip('@')
		pos += 1 + 2 * count + 1
		kind = data[pos]
		if kind == 0xA7:
			pos += 1 + 2 + 5
			length, = struct.unpack_from('<H', data, pos)
			pos += 2
			if length == 0xFFFF:
				value = None
			else:
				value = data[pos:pos + length].decode('cp1252', 'replace')
				pos += length
		elif kind in (0x26, 0x68, 0x6F):
			length = data[pos + 2]
			raw = data[pos + 3:pos + 3 + length]
			pos += 3 + length
			if length == 0:
				value = None
			elif kind == 0x26:
				value = int.from_bytes(raw, 'little', signed=True)
			elif kind == 0x68:
				value = raw[0] != 0
			else:
				days, ticks = struct.unpack('<iI', raw)
				value = EPOCH + datetime.timedelta(days=days, seconds=ticks / 300)
		else:
			raise ValueError('parameter type 0x%02X is not handled by the stand-in' % kind)
		params[name.lower()] = value
	return params


class Handler(socketserver.BaseRequestHandler):
	def setup(self):
		self.db = None
		self.packet_id = 1

	def connect(self):
		if self.db is not None:
			self.db.close()
		self.db = pymysql.connect(host=ARGS.mysql_host, port=ARGS.mysql_port, unix_socket=ARGS.mysql_socket,
			user=ARGS.mysql_user, password=ARGS.mysql_password, database=ARGS.database, charset='utf8mb4', autocommit=True)

	def read_exact(self, n):
		data = b''
		while len(data) < n:
			chunk = self.request.recv(n - len(data))
			if not chunk:
				raise EOFError
			data += chunk
		return data

	def read_message(self):
		kind, first_status, data = None, None, b''
		while True:
			header = self.read_exact(8)
			kind, status, length = struct.unpack('>BBH', header[:4])
			if first_status is None:
				first_status = status
			data += self.read_exact(length - 8)
			if status & 0x01:
				return kind, first_status, data

	def send(self, kind, payload):
		size = 8000 - 8
		for start in range(0, max(len(payload), 1), size):
			part = payload[start:start + size]
			last = start + size >= len(payload)
			header = struct.pack('>BBHHBB', kind, 1 if last else 0, len(part) + 8, 0, self.packet_id, 0)
			self.packet_id = (self.packet_id + 1) % 256
			self.request.sendall(header + part)

	def handle(self):
		try:
			while True:
				kind, status, data = self.read_message()
				if kind == 0x12:
					self.prelogin()
				elif kind == 0x10:
					self.connect()
					self.login()
				elif kind == 0x03:
					if status & 0x18:
						self.connect()
					self.send(0x04, self.rpc(data))
				elif kind == 0x06:
					self.send(0x04, done(0xFD, 0x0020))
				else:
					self.send(0x04, error_token(50000, 'Only stored procedure calls are served by the stand-in', '') + done(0xFD, 0x02))
		except (EOFError, ConnectionError):
			pass
		finally:
			if self.db is not None:
				self.db.close()

	def prelogin(self):
		options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b'\x02'), (0x02, b'\x00'), (0x03, b''), (0x04, b'\x00')]
		offset = 5 * len(options) + 1
		head, body = b'', b''
		for token, value in options:
			head += struct.pack('>BHH', token, offset + len(body), len(value))
			body += value
		self.send(0x04, head + b'\xFF' + body)

	def login(self):
		collation = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
		loginack = struct.pack('<B', 1) + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar('Microsoft SQL Server') + bytes([15, 0, 0, 0])
		payload = envchange(1, b_varchar(ARGS.database), b_varchar('master'))
		payload += envchange(7, struct.pack('<B', 5) + collation)
		payload += envchange(2, b_varchar('us_english'))
		payload += struct.pack('<BH', 0xAD, len(loginack)) + loginack
		payload += done(0xFD, 0)
		self.send(0x04, payload)

	def rpc(self, data):
		pos = struct.unpack_from('<I', data, 0)[0]
		count, = struct.unpack_from('<H', data, pos)
		name = data[pos + 2:pos + 2 + 2 * count].decode('utf-16-le')
		pos += 2 + 2 * count + 2
		procedure = name.split('.')[-1].strip('[]')
		try:
			params = read_params(data, pos)
			return self.call(procedure, params)
		except pymysql.MySQLError as e:
			number = e.args[0] & 0xFFFF if e.args and isinstance(e.args[0], int) else 50000
			message = e.args[1] if len(e.args) > 1 else str(e)
			return error_token(number, message, procedure) + done(0xFE, 0x02)
		except ValueError as e:
			return error_token(50000, str(e), procedure) + done(0xFE, 0x02)

	def call(self, procedure, params):
		cur = self.db.cursor()
		cur.execute("SELECT p.PARAMETER_NAME, p.PARAMETER_MODE FROM information_schema.ROUTINES r LEFT JOIN information_schema.PARAMETERS p"
			" ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME AND p.ORDINAL_POSITION > 0"
			" WHERE r.ROUTINE_SCHEMA = DATABASE() AND r.ROUTINE_NAME = %s AND r.ROUTINE_TYPE = 'PROCEDURE' ORDER BY p.ORDINAL_POSITION", (procedure,))
		found = cur.fetchall()
		if not found:
			cur.close()
			return error_token(2812, "Could not find stored procedure '%s'." % procedure, procedure) + done(0xFE, 0x02)
		places, values, outs = [], [], []
		for pname, mode in found:
			if pname is None:
				continue
			if mode == 'IN':
				places.append('%s')
				values.append(params.get(pname.lower()))
			else:
				places.append('@out_' + pname)
				outs.append(pname)
				if mode == 'INOUT':
					cur.execute('SET @out_' + pname + ' = %s', (params.get(pname.lower()),))
		cur.execute('CALL `' + procedure + '`(' + ', '.join(places) + ')', values)
		payload = b''
		while True:
			if cur.description:
				columns = [Column(d) for d in cur.description]
				rows = cur.fetchall()
				payload += struct.pack('<BH', 0x81, len(columns)) + b''.join(c.metadata() for c in columns)
				for row in rows:
					payload += b'\xD1' + b''.join(c.value(v) for c, v in zip(columns, row))
				payload += done(0xFF, 0x11, 0xC1, len(rows))
			if not cur.nextset():
				break
		status = 0
		if 'ReturnValue' in outs:
			cur.execute('SELECT @out_ReturnValue')
			status = int(cur.fetchone()[0] or 0)
		cur.close()
		return payload + struct.pack('<Bi', 0x79, status) + done(0xFE, 0)


class Server(socketserver.ThreadingTCPServer):
	daemon_threads = True
	allow_reuse_address = True
	request_queue_size = 256


def main():
	global ARGS
	parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
	parser.add_argument('--port', type=int, required=True, help='port to listen on, on 127.0.0.1')
	parser.add_argument('--database', required=True)
	parser.add_argument('--mysql-socket')
	parser.add_argument('--mysql-host', default='127.0.0.1')
	parser.add_argument('--mysql-port', type=int, default=3306)
	parser.add_argument('--mysql-user', default='root')
	parser.add_argument('--mysql-password', default='')
	ARGS = parser.parse_args()
	Server(('127.0.0.1', ARGS.port), Handler).serve_forever()


if __name__ == '__main__':
	main()
