#!/bin/bash
# Starts the program, loads the tests' own rows and runs the tests against http://localhost:8080/.
set -e
cd "$(dirname "$0")"
./start.sh
mariadb --socket=.run/db.sock pgwdb < tests/data.sql
dotnet test tests
