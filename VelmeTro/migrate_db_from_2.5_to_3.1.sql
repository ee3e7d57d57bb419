-- Store version 2.5 to 3.1: sets the version row.
update settings set value='3.1' where id='3B2C589B';
